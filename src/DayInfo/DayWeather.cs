/*
 * Reads optional weather mods by reflection and works out, for each planet, the odds behind
 * today's weather and its long-run usual odds. Refl resolves types by full name once and reads
 * members by name, so a missing mod or member gives null instead of an error. On the host,
 * SelectWeathersPrefix, GetListPostfix and SelectWeathersFinalizer wrap the weather selection in
 * that order and store each planet's weighted list in _rolls. On a client, BeforeSyncedWeathers
 * stores only the previous weather, and the list is rebuilt with Weighted on first use. Build and
 * TodayList read _rolls into a view or text, while StepUsual must be called repeatedly to fill the
 * _usual cache that Build asks for. CheckLobby wipes the per-lobby state whenever a different
 * StartOfRound instance appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using Unity.Netcode;

namespace PerfWatcher.DayInfo
{
    /// <summary>Tiny safe accessors so optional mods never get a compile-time link.</summary>
    internal static class Refl
    {
        /// <summary>
        /// Public and non-public, instance and static together, so one lookup reaches private
        /// members and statics of the optional types.
        /// </summary>
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic
                                        | BindingFlags.Public | BindingFlags.Static;

        // Resolve each name once instead of rescanning every assembly on each lookup.
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>
        /// Returns the cached answer, null included: a name that was not found is stored as null,
        /// so a type loaded later stays unseen until Reset.
        /// </summary>
        internal static Type T(string fullName)
        {
            Type t;
            if (_types.TryGetValue(fullName, out t)) return t;
            t = null;
            // Assemblies are scanned in the order the AppDomain reports them, and the first one
            // holding the name wins.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // throwOnError false turns a plain absence into null; other exceptions for one
                // assembly are swallowed, and the scan goes on to the next.
                try { t = a.GetType(fullName, throwOnError: false); }
                catch { /* reflection orphans fire on weird assemblies */ }
                if (t != null) break;
            }
            _types[fullName] = t;
            return t;
        }

        /// <summary>Throw the resolutions away; the next lookup goes back to searching.</summary>
        internal static void Reset() { _types.Clear(); }

        /// <summary>
        /// With argument types the exact overload is picked. Without them, an overloaded name makes
        /// GetMethod throw AmbiguousMatchException, which is turned into null, the same as a
        /// missing method or a null type.
        /// </summary>
        internal static MethodInfo M(Type t, string name, params Type[] args)
        {
            if (t == null) return null;
            try
            {
                return args != null && args.Length > 0
                    ? t.GetMethod(name, All, null, args, null)
                    : t.GetMethod(name, All);
            }
            catch (System.Reflection.AmbiguousMatchException) { return null; }
        }

        internal static FieldInfo F(Type t, string name)
        {
            // F and P both give null for a null type, so a chain that starts from a missing type
            // ends in null without a check at each step.
            return t == null ? null : t.GetField(name, All);
        }

        internal static PropertyInfo P(Type t, string name)
        {
            return t == null ? null : t.GetProperty(name, All);
        }

        /// <summary>Reads a member by name, property or field.</summary>
        internal static object Get(object o, string member)
        {
            // A property wins over a field of the same name. A getter that throws gives null, so a
            // caller can't tell an error from a missing member or a real null value.
            if (o == null) return null;
            var t = o.GetType();
            try
            {
                var p = t.GetProperty(member, All);
                if (p != null) return p.GetValue(o, null);
                var fi = t.GetField(member, All);
                if (fi != null) return fi.GetValue(o);
            }
            catch { /* reflection orphans fire on weird assemblies */ }
            return null;
        }

        /// <summary>
        /// The static counterpart of Get: same property-then-field order, same null on any failure.
        /// </summary>
        internal static object SGet(Type t, string member)
        {
            if (t == null) return null;
            try
            {
                var p = t.GetProperty(member, All);
                if (p != null) return p.GetValue(null, null);
                var fi = t.GetField(member, All);
                if (fi != null) return fi.GetValue(null);
            }
            catch { /* reflection orphans fire on weird assemblies */ }
            return null;
        }

        internal static string Str(object o, string member)
        {
            var v = Get(o, member);
            return v == null ? null : v.ToString();
        }

        /// <summary>
        /// A value that Convert cannot turn into an int, such as text that is not a number, gives
        /// def, as a missing member does.
        /// </summary>
        internal static int Int(object o, string member, int def)
        {
            var v = Get(o, member);
            if (v == null) return def;
            try { return Convert.ToInt32(v); } catch { return def; }
        }

        /// <summary>A static config entry's current Value.</summary>
        internal static object CfgValue(Type t, string member)
        {
            // Reads the static entry, then its Value member; null at either step gives null.
            return Get(SGet(t, member), "Value");
        }
    }

    internal static class DayWeather
    {
        /// <summary>
        /// _init makes Init run only once, even when it fails; _ok is true only when both the
        /// weighted-list routine and the weather lookup were found.
        /// </summary>
        private static bool _init, _ok;
        private static MethodInfo _getWeightedList, _getWeather, _isPending;
        private static Type _wtVars, _wtCfg, _unc, _mlt;

        /// <summary>
        /// Keyed by PlanetName: the inputs and list behind today's weather for that planet.
        /// </summary>
        private static readonly Dictionary<string, Roll> _rolls = new Dictionary<string, Roll>();
        /// <summary>
        /// Non-null only between SelectWeathersPrefix and SelectWeathersFinalizer.
        /// </summary>
        private static Dictionary<string, Roll> _cap;
        private static bool _capturing;
        private static bool _clientSeenSync; // Prev on a client means "what a lobby packet said"
        /// <summary>
        /// Set when a host selection captured nothing on day 0; Build and TodayList then treat
        /// every planet as a first day.
        /// </summary>
        private static bool _firstDayRoll;
        /// <summary>
        /// Instance ID of the StartOfRound last seen; 0 stands for none.
        /// </summary>
        private static int _sorId;

        /// <summary>
        /// Bumped each time _rolls is replaced, so anything cached against it can tell the rolls
        /// changed.
        /// </summary>
        internal static int Serial;             // star rings cache on this
        /// <summary>
        /// Build uses it only when LandedPlanet names the same level and it is not int.MinValue.
        /// </summary>
        internal static int LandedType = int.MinValue; // what this client actually landed on that sync
        internal static string LandedPlanet;

        /// <summary>
        /// Reading it runs Init first, so callers need no separate setup call.
        /// </summary>
        internal static bool Available { get { Init(); return _ok; } }

        /// <summary>
        /// A missing type comes back null from Refl, so the lookups below quietly yield null and
        /// _ok ends up false instead of throwing.
        /// </summary>
        internal static void Init()
        {
            if (_init) return;
            _init = true;
            try
            {
                _wtVars = Refl.T("WeatherTweaks.Variables");
                _wtCfg = Refl.T("WeatherTweaks.ConfigManager");
                _unc = Refl.T("WeatherTweaks.UncertainWeather");
                _getWeightedList = Refl.M(_wtVars, "GetPlanetWeightedList", typeof(SelectableLevel), typeof(float));
                _getWeather = Refl.M(Refl.T("WeatherRegistry.WeatherManager"), "GetWeather", typeof(LevelWeatherType));
                _mlt = Refl.T("MoonsListTidy.Plugin");
                // Optional: only ListPending uses it, and a null leaves _ok untouched.
                _isPending = Refl.M(_mlt, "IsPending");
                _ok = _getWeightedList != null && _getWeather != null;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Day Info: weather odds unavailable: " + e.Message);
                _ok = false;
            }
        }

        /// <summary>
        /// A new StartOfRound instance, or none where there was one, clears the rolls, the sync
        /// flag, the first-day flag, the usual-odds cache and any running job.
        /// </summary>
        private static void CheckLobby()
        {
            var sor = StartOfRound.Instance;
            var id = sor == null ? 0 : sor.GetInstanceID();
            if (id == _sorId) return;
            _sorId = id;
            _rolls.Clear();
            _clientSeenSync = false;
            _firstDayRoll = false;
            _usual.Clear();
            _job = null;
        }

        // ---------------- host: capture the selection's inputs from their own output

        internal static void SelectWeathersPrefix()
        {
            try
            {
                // Starts each selection with an empty buffer; a failure here is swallowed so the
                // selection itself still runs.
                CheckLobby();
                _cap = new Dictionary<string, Roll>();
                _capturing = true;
            }
            catch { /* never break the selection */ }
        }

        /// <summary>
        /// Records the weather the level holds while its list is built as Prev, with the clamped
        /// difficulty and the list's entries and total. A second list for the same planet in one
        /// selection replaces the first.
        /// </summary>
        internal static void GetListPostfix(SelectableLevel level, float difficulty, object __result)
        {
            if (!_capturing || level == null || __result == null) return;
            try
            {
                var r = new Roll { Prev = (int)level.currentWeather, PrevKnown = true,
                                   Diff = Clamp(difficulty), FromHost = true };
                r.List = Read(__result, out r.Total);
                _cap[level.PlanetName] = r;
            }
            catch { /* the capture failing leaves the old truthful-enough verdict */ }
        }

        /// <summary>
        /// Copies the captures into _rolls only when the prefix turned capturing on; otherwise
        /// nothing changes.
        /// </summary>
        internal static void SelectWeathersFinalizer()
        {
            if (!_capturing) return;
            _capturing = false;
            try
            {
                var sor = StartOfRound.Instance;
                // -1 without a StartOfRound, so _firstDayRoll can only be set on a real day 0.
                int days = sor != null ? sor.gameStats.daysSpent : -1;
                _rolls.Clear();
                foreach (var kv in _cap) _rolls[kv.Key] = kv.Value;
                _firstDayRoll = _cap.Count == 0 && days == 0;
                _usual.Clear();
                Serial++;
            }
            catch { /* keep the previous verdict */ }
            // Dropped even when the copy failed, so the next selection starts fresh.
            _cap = null;
        }

        // ---------------- client: the vanilla patch stored the host's picks before this runs

        internal static void BeforeSyncedWeathers()
        {
            // Runs only on clients. Each level's current weather becomes Prev, but it counts as
            // known only once a sync has already been seen in this lobby. Difficulty comes from
            // the current game state, and the lists are left to Build and TodayList.
            try
            {
                CheckLobby();
                var net = NetworkManager.Singleton;
                if (net == null || net.IsServer) return; // the host's capture owns the host's truth
                var sor = StartOfRound.Instance;
                if (sor == null || sor.levels == null) return;
                var days = sor.gameStats.daysSpent;
                float diff = CurrentDifficulty();
                _rolls.Clear();
                foreach (var l in sor.levels)
                {
                    if (l == null) continue;
                    // FirstDay marks every roll of a sync on day 0, so Build shows no odds for it.
                    _rolls[l.PlanetName] = new Roll { Prev = (int)l.currentWeather, PrevKnown = _clientSeenSync,
                                                      Diff = diff, FirstDay = days == 0 };
                }
                _firstDayRoll = false;
                _clientSeenSync = true;
                _usual.Clear();
                Serial++;
            }
            catch { }
        }

        /// <summary>
        /// Upper bound from the MaxMultiplier config, else 0.8: for example 1.3 becomes 0.8 and
        /// -0.2 becomes 0.
        /// </summary>
        private static float Clamp(float d)
        {
            float max = 0.8f;
            try { var v = Refl.CfgValue(_wtCfg, "MaxMultiplier"); if (v != null) max = Convert.ToSingle(v); } catch { }
            return Mathf.Clamp(d, 0f, max);
        }

        /// <summary>Weather Tweaks' difficulty from fulfilled quotas and players, clamped.</summary>
        internal static float CurrentDifficulty()
        {
            // With the defaults, 3 fulfilled quotas and 4 living players give 3 × 0.05 + 4 × 0.01
            // = 0.19 before clamping.
            float lenM = 0.05f, plrM = 0.01f;
            try
            {
                var v = Refl.CfgValue(_wtCfg, "GameLengthMultiplier"); if (v != null) lenM = Convert.ToSingle(v);
                v = Refl.CfgValue(_wtCfg, "GamePlayersMultiplier"); if (v != null) plrM = Convert.ToSingle(v);
            }
            catch { }
            var tod = TimeOfDay.Instance;
            var sor = StartOfRound.Instance;
            int q = tod != null ? tod.timesFulfilledQuota : 0;
            int players = sor != null ? sor.livingPlayers : 1;
            // No living players falls back to connected players plus one. Without a StartOfRound
            // the count stays 1.
            if (players <= 0 && sor != null) players = sor.connectedPlayersAmount + 1;
            return Clamp(q * lenM + players * plrM);
        }

        // ---------------- the entries, through the returned dictionary's own members

        private static List<WxEntry> Read(object handler, out int total)
        {
            var list = new List<WxEntry>();
            total = 0;
            var t = handler.GetType();
            var keys = t.GetProperty("Keys").GetValue(handler, null) as System.Collections.IList;
            var getM = t.GetMethod("Get");
            if (keys == null || getM == null) return list;
            var one = new object[1];
            foreach (var key in keys)
            {
                if (key == null) continue;
                one[0] = key;
                int w = Convert.ToInt32(getM.Invoke(handler, one));
                var vt = Refl.Get(key, "VanillaWeatherType");
                list.Add(new WxEntry { Type = vt == null ? int.MinValue : Convert.ToInt32(vt),
                                       Name = Refl.Str(key, "Name"), W = w });
                total += Math.Max(0, w);
            }
            return list;
        }

        /// <summary>The selection's own routine for a pretend landing, not yet landed, undone right away.</summary>
        private static List<WxEntry> Weighted(SelectableLevel level, int prev, float diff, out int total)
        {
            total = 0;
            var sor = StartOfRound.Instance;
            if (!_ok || level == null || sor == null) return null;
            var saved = level.currentWeather;
            int days = sor.gameStats.daysSpent;
            bool wasCapturing = _capturing;
            _capturing = false; // the pretend rolls never become the truth
            try
            {
                level.currentWeather = (LevelWeatherType)prev;
                // On day 0 the routine is called with daysSpent 1, and finally puts 0 back.
                if (days < 1) sor.gameStats.daysSpent = 1; // spare a first-day reading of "no day yet"
                var handler = _getWeightedList.Invoke(null, new object[] { level, diff });
                return handler == null ? null : Read(handler, out total);
            }
            catch { return null; }
            finally
            {
                level.currentWeather = saved;
                sor.gameStats.daysSpent = days;
                _capturing = wasCapturing;
            }
        }

        /// <summary>
        /// Display facts for one weather type, cached in _info for the whole session; CheckLobby
        /// does not clear it.
        /// </summary>
        private sealed class WInfo
        {
            public string Name, Landing, Color;
            public int Kind;            // 0 vanilla, 1 ordered combination, 2 composite
            /// <summary>
            /// int.MinValue when a composite's starting weather gave no type.
            /// </summary>
            public int LandingType = int.MinValue;
            public List<string> Parts;
        }
        private static readonly Dictionary<int, WInfo> _info = new Dictionary<int, WInfo>();

        /// <summary>
        /// The name defaults to the enum's text and is refined from the weather lookup. A composite
        /// takes its landing name and type from StartingWeather; an ordered combination collects
        /// its part names. A color is kept only when r + g + b &gt; 0.3, so a very dark color
        /// leaves Color null.
        /// </summary>
        private static WInfo Info(int type)
        {
            WInfo w;
            if (_info.TryGetValue(type, out w)) return w;
            w = new WInfo { Name = ((LevelWeatherType)type).ToString(), Parts = new List<string>() };
            try
            {
                object cw = _getWeather == null ? null : _getWeather.Invoke(null, new object[] { (LevelWeatherType)type });
                if (cw != null)
                {
                    w.Name = Refl.Str(cw, "Name") ?? w.Name;
                    var ct = Refl.Get(cw, "CustomType");
                    w.Kind = ct == null ? 0 : Convert.ToInt32(ct);
                    if (w.Kind == 2)
                    {
                        var st = Refl.Get(cw, "StartingWeather");
                        w.Landing = Refl.Str(st, "WeatherName");
                        var sv = Refl.Get(st, "WeatherType");
                        if (sv != null) w.LandingType = Convert.ToInt32(sv);
                    }
                    if (w.Kind == 1)
                    {
                        var parts = Refl.Get(cw, "WeatherTypes") as System.Collections.IEnumerable;
                        if (parts != null)
                            foreach (var p in parts)
                            {
                                var n = Refl.Str(p, "WeatherName");
                                if (!string.IsNullOrEmpty(n)) w.Parts.Add(n);
                            }
                    }
                    var c = Refl.Get(cw, "Color");
                    if (c is Color)
                    {
                        var col = (Color)c;
                        // A hex string without a leading '#'.
                        if (col.r + col.g + col.b > 0.3f) w.Color = ColorUtility.ToHtmlStringRGB(col);
                    }
                }
            }
            catch { /* reflection orphans fire on weird assemblies */ }
            // Fallbacks in order: a composite without a landing takes the text before '>' in its
            // name; anything still without one lands as its own name; an empty part list gets one
            // entry.
            if (w.Kind == 2 && string.IsNullOrEmpty(w.Landing)) w.Landing = FirstPart(w.Name);
            if (string.IsNullOrEmpty(w.Landing)) w.Landing = w.Name;
            if (w.Parts.Count == 0) w.Parts.Add(w.Kind == 2 ? w.Landing : w.Name);
            _info[type] = w;
            return w;
        }

        internal static string Nice(string weatherName)
        {
            // Only "None", in any case, becomes "Clear"; any other name, null included, passes
            // through unchanged.
            return string.Equals(weatherName, "None", StringComparison.OrdinalIgnoreCase) ? "Clear" : weatherName;
        }

        private static string FirstPart(string s)
        {
            if (s == null) return null;
            int i = s.IndexOf('>');
            // Text before the first '>', with dashes removed and trimmed: "Foggy -> Rainy" gives
            // "Foggy". Without '>', the text comes back unchanged.
            return i < 0 ? s : s.Substring(0, i).Replace("-", "").Trim();
        }

        // ---------------- truth asked once, used everywhere

        /// <summary>Whether the moons list hides future weather, read from its HideFuture config.</summary>
        internal static bool Masking()
        {
            // False when the type is missing, the entry is missing, or its value is not a bool.
            try
            {
                if (_mlt == null) return false;
                var v = Refl.CfgValue(_mlt, "HideFuture");
                return v is bool && (bool)v;
            }
            catch { return false; }
        }

        private static bool ListPending()
        {
            // A failing call or a non-bool result counts as not pending.
            try { return _isPending != null && (bool)_isPending.Invoke(null, null); }
            catch { return false; }
        }

        private static string Uncertain(SelectableLevel level)
        {
            try
            {
                // A static dictionary keyed by planet name; a missing entry or a non-string value
                // gives null.
                var d = Refl.SGet(_unc, "uncertainWeathers") as System.Collections.IDictionary;
                if (d == null || level == null || !d.Contains(level.PlanetName)) return null;
                return d[level.PlanetName] as string;
            }
            catch { return null; }
        }

        // ---------------- keys and what is shown

        /// <summary>Masked, a weather counts by its landing name; otherwise by its full name.</summary>
        private static string Key(int type, bool mask)
        {
            // For a composite named "Foggy > Rainy" that lands as "Foggy", the masked key is
            // "Foggy" and the unmasked key is the full name.
            var w = Info(type);
            return mask ? w.Landing : w.Name;
        }

        /// <summary>
        /// Order matters. An early exit gives a view with Available false; off the moon, a pending
        /// list or an uncertain forecast short-circuits everything else. Then the landed type and
        /// its display are chosen, today's odds come from _rolls, and the usual odds come from the
        /// _usual cache.
        /// </summary>
        internal static WxView Build(SelectableLevel level, bool onMoon)
        {
            Init();
            var v = new WxView { OnMoon = onMoon };
            if (!_ok || level == null) return v;
            v.Available = true;
            CheckLobby();

            bool mask = Masking();
            if (!onMoon && ListPending()) { v.Pending = true; return v; }

            int landedType = (int)level.currentWeather;
            // On the moon, the type this client recorded as landed wins over the level's stored
            // weather, but only for the same planet.
            if (onMoon && LandedPlanet == level.PlanetName && LandedType != int.MinValue)
                landedType = LandedType;
            var landed = Info(landedType);

            if (!onMoon)
            {
                string u = Uncertain(level);
                if (!string.IsNullOrEmpty(u)) { v.Uncertain = true; v.Shown = u; return v; }
            }

            v.Type = landedType;
            // on a moon prefer the live weather so a composite shows what it became
            int live = onMoon && TimeOfDay.Instance != null
                     ? (int)TimeOfDay.Instance.currentLevelWeather : landedType;
            // The live weather is shown only when a composite has turned into something other than
            // the weather it lands as; otherwise the landing display below is used.
            if (onMoon && landed.Kind == 2 && live != landedType && Info(live).Name != landed.Landing)
            {
                var lw = Info(live);
                v.Type = live;
                v.Shown = Nice(lw.Name);
                v.Color = lw.Color;
                v.Changed = true;
                v.StartedAs = Nice(landed.Landing);
                foreach (var p in lw.Parts) v.Parts.Add(p);
            }
            else
            {
                // Masked or on the moon, the landing name is shown, and a composite takes the
                // color, type and single part of the weather it lands as.
                bool concise = mask || onMoon;
                v.Shown = Nice(concise ? landed.Landing : landed.Name);
                // Falls back to a lookup by name among cached types, with -1 when nothing matches.
                int shownType = landed.LandingType != int.MinValue
                    ? landed.LandingType : TypeOf(landed.Landing, -1);
                v.Color = concise && landed.Kind == 2 ? Info(shownType).Color : landed.Color;
                if (concise && landed.Kind == 2) v.Type = shownType;
                if (concise && landed.Kind == 2) v.Parts.Add(landed.Landing);
                else foreach (var p in landed.Parts) v.Parts.Add(p);
            }

            bool byLanding = mask || onMoon;
            Roll r;
            // First day: the view is flagged, and neither yesterday nor today's odds are filled.
            if (_firstDayRoll || (_rolls.TryGetValue(level.PlanetName, out r) && r.FirstDay))
            {
                v.FirstDay = true;
            }
            else if (_rolls.TryGetValue(level.PlanetName, out r))
            {
                // A client only stored the previous weather; the odds are worked out on first use.
                if (r.List == null && r.PrevKnown) r.List = Weighted(level, r.Prev, r.Diff, out r.Total);
                // Yesterday is filled only when Prev came from a real roll or a sync.
                if (r.PrevKnown) v.Yesterday = Nice(Key(r.Prev, mask));
                if (r.List != null && r.Total > 0)
                {
                    // byLanding folds the landed key and the list keys the same way, so the two compare.
                    string land = Key(landedType, byLanding);
                    // With weights None 60, Rainy 30 and Stormy 10 out of 100, landing Rainy gives
                    // Today 0.3 and ClearToday 0.6.
                    v.Today = Share(r.List, r.Total, land, byLanding);
                    v.ClearToday = Share(r.List, r.Total, "None", byLanding);
                }
            }
            bool scanning;
            // Null while the stationary odds are still being worked out; UsualPending then tells
            // the view.
            double[] us = Usual(level, landedType, byLanding, out scanning);
            if (us != null) { v.Usual = us[0]; v.ClearUsual = us[1]; }
            v.UsualPending = scanning;
            return v;
        }

        /// <summary>
        /// Searches only types already cached in _info, by exact Name; "None" in any case maps to
        /// -1.
        /// </summary>
        private static int TypeOf(string name, int fallback)
        {
            foreach (var kv in _info)
                if (kv.Value.Name == name) return kv.Key;
            return string.Equals(name, "None", StringComparison.OrdinalIgnoreCase) ? -1 : fallback;
        }

        /// <summary>
        /// Sums the positive weights of entries whose key matches and divides by the list total.
        /// Entries with no known type are left out of the sum.
        /// </summary>
        private static double Share(List<WxEntry> list, int total, string key, bool mask)
        {
            int w = 0;
            foreach (var e in list)
                if (e.Type != int.MinValue && Key(e.Type, mask) == key) w += Math.Max(0, e.W);
            return (double)w / total;
        }

        // ---------------- usual odds: stationary shares, spread over frames

        private sealed class Job
        {
            /// <summary>
            /// Holds the state of one calculation across frames: the inputs, the weather types
            /// found, the transition matrix and the next row to fill.
            /// </summary>
            public SelectableLevel Level;
            public float Diff;
            public string CacheKey;
            public List<int> States;
            public double[,] P;
            public int Row;
        }
        /// <summary>
        /// Keyed by planet name and difficulty to three decimals, for example "Planet|0.190"; each
        /// value maps weather types to their long-run shares.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<int, double>> _usual
            = new Dictionary<string, Dictionary<int, double>>();
        private static Job _job;

        /// <summary>
        /// On a miss, a job for the same key is kept so its progress survives, while a different
        /// key replaces the job and drops its partial rows. On a hit, the shares are folded by key:
        /// u adds those matching the landed key, c adds those keyed "None".
        /// </summary>
        private static double[] Usual(SelectableLevel level, int rolled, bool mask, out bool pending)
        {
            pending = false;
            float diff = CurrentDifficulty();
            string cacheKey = level.PlanetName + "|" + diff.ToString("F3");
            Dictionary<int, double> share;
            if (!_usual.TryGetValue(cacheKey, out share))
            {
                // StepUsual works this out over later frames; until then it is pending.
                if (_job == null || _job.CacheKey != cacheKey) _job = new Job { Level = level, Diff = diff, CacheKey = cacheKey };
                pending = true;
                return null;
            }
            string land = Key(rolled, mask);
            double u = 0, c = 0;
            foreach (var kv in share)
            {
                string k = Key(kv.Key, mask);
                if (k == land) u += kv.Value;
                if (k == "None") c += kv.Value;
            }
            return new double[] { u, c };
        }

        internal static void StepUsual()
        {
            // Meant to be called once per frame. Each call fills matrix rows until the time budget
            // runs out, then finishes with the stationary shares.
            var job = _job;
            if (job == null || !_ok) return;
            if (job.Level == null) { _job = null; return; } // level replaced mid-job
            var start = Stopwatch.GetTimestamp();
            // The clock is checked only between rows, so one slow row can run past the budget.
            long limit = Stopwatch.Frequency / 500; // about 2 ms of a frame
            try
            {
                if (job.States == null)
                {
                    // A pretend roll from prev -1 lists the types that can occur; duplicates and
                    // unknown types are dropped. An empty list ends the job, and the next miss in
                    // Usual starts a new one.
                    var l = Weighted(job.Level, -1, job.Diff, out _);
                    if (l == null || l.Count == 0) { _job = null; return; }
                    job.States = new List<int>();
                    foreach (var e in l)
                        if (e.Type != int.MinValue && !job.States.Contains(e.Type)) job.States.Add(e.Type);
                    job.P = new double[job.States.Count, job.States.Count];
                }
                int n = job.States.Count;
                // Resumes at job.Row, so work done in earlier frames is kept.
                while (job.Row < n && Stopwatch.GetTimestamp() - start < limit)
                {
                    int total;
                    var l = Weighted(job.Level, job.States[job.Row], job.Diff, out total);
                    if (l != null && total > 0)
                        foreach (var e in l)
                        {
                            int j = job.States.IndexOf(e.Type);
                            // Row i holds the chance of each type tomorrow given type i today.
                            // Weights for types outside States are dropped, so a row can sum below
                            // 1; the normalizing step below makes up for it.
                            if (j >= 0) job.P[job.Row, j] += (double)Math.Max(0, e.W) / total;
                        }
                    else job.P[job.Row, job.Row] = 1.0;
                    job.Row++;
                }
                if (job.Row < n) return;
                var share = new double[n];
                for (int i = 0; i < n; i++) share[i] = 1.0 / n;
                var next = new double[n];
                // Power iteration from uniform shares, renormalized each step. For P =
                // [[0.5,0.5],[0.2,0.8]] it settles near 0.286 and 0.714, that is 2/7 and 5/7.
                for (int iter = 0; iter < 300; iter++)
                {
                    Array.Clear(next, 0, n);
                    for (int i = 0; i < n; i++)
                    {
                        double x = share[i];
                        if (x == 0) continue;
                        for (int j = 0; j < n; j++) next[j] += x * job.P[i, j];
                    }
                    double s = 0; for (int j = 0; j < n; j++) s += next[j];
                    // If everything flows to nothing, it stops and keeps the shares of the step
                    // before.
                    if (s <= 0) break;
                    for (int j = 0; j < n; j++) next[j] /= s;
                    Array.Copy(next, share, n);
                }
                var res = new Dictionary<int, double>();
                for (int i = 0; i < n; i++) res[job.States[i]] = share[i];
                _usual[job.CacheKey] = res;
                _job = null;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Day Info: usual weather odds failed: " + e.Message);
                _job = null;
            }
        }

        /// <summary>
        /// True from the first cache miss until the job finishes or is dropped.
        /// </summary>
        internal static bool UsualBusy { get { return _job != null; } }

        /// <summary>Today's chance table under the stored odds, folded by what shows: full names,
        /// or landing names when masked or on a moon; the six largest, then the rest together.</summary>
        internal static string TodayList(SelectableLevel level, bool onMoon)
        {
            // Fills a client's list lazily, the same way Build does. Gives null on a first day,
            // with no roll, or with a zero total.
            if (!_ok || level == null) return null;
            Roll r;
            if (_firstDayRoll || !_rolls.TryGetValue(level.PlanetName, out r) || r.FirstDay) return null;
            if (r.List == null && r.PrevKnown) r.List = Weighted(level, r.Prev, r.Diff, out r.Total);
            if (r.List == null || r.Total <= 0) return null;
            bool mask = Masking() || onMoon;
            var sums = new Dictionary<string, int>();
            var order = new List<string>();
            foreach (var e in r.List)
            {
                if (e.Type == int.MinValue || e.W <= 0) continue;
                string k = Key(e.Type, mask);
                // Keys are summed over positive weights and gathered in order of first appearance,
                // then sorted by sum, largest first.
                if (!sums.ContainsKey(k)) { sums[k] = 0; order.Add(k); }
                sums[k] += e.W;
            }
            order.Sort((a, b) => sums[b].CompareTo(sums[a]));
            var outParts = new List<string>();
            int tail = 0;
            for (int i = 0; i < order.Count; i++)
            {
                // With eight keys, the seventh and eighth at 3 and 2 out of 100 come out as
                // "others 5%".
                if (i < 6) outParts.Add(Nice(order[i]) + " " + Percent(sums[order[i]], r.Total));
                else tail += sums[order[i]];
            }
            if (tail > 0) outParts.Add("others " + Percent(tail, r.Total));
            return string.Join(" · ", outParts.ToArray());
        }

        private static string Percent(int w, int total)
        {
            // 1 of 200 gives "<1%", 0 gives "0%", and 2 of 3 gives "67%"; Math.Round rounds halves
            // to even, so 12.5 becomes "12%".
            double v = 100.0 * w / total;
            if (v > 0 && v < 1) return "<1%";
            return Math.Round(v).ToString("0", CultureInfo.InvariantCulture) + "%";
        }

        // ---------------- scrap multipliers of the live weather

        internal static string ScrapWords(int type)
        {
            // A missing multiplier counts as 1.0, and values within 5% of 1 are ignored. Amount
            // 1.2 with value 0.9 gives "Weather bonus: more scrap, worth less"; with neither off,
            // the result is null.
            try
            {
                object cw = _getWeather == null ? null : _getWeather.Invoke(null, new object[] { (LevelWeatherType)type });
                if (cw == null) return null;
                float amt = Convert.ToSingle(Refl.Get(cw, "ScrapAmountMultiplier") ?? 1.0f);
                float val = Convert.ToSingle(Refl.Get(cw, "ScrapValueMultiplier") ?? 1.0f);
                var bits = new List<string>();
                if (amt > 1.05f) bits.Add("more scrap"); else if (amt < 0.95f) bits.Add("less scrap");
                if (val > 1.05f) bits.Add("worth more"); else if (val < 0.95f) bits.Add("worth less");
                if (bits.Count == 0) return null;
                return "Weather bonus: " + string.Join(", ", bits.ToArray());
            }
            catch { return null; }
        }

        internal static string Describe(string part) { return DayTables.Weather(part); }
    }
}
