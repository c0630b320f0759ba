/*
 * Collects today's events from an event-manager type found by reflection, plus the Harmony hooks
 * that feed the day-info capture. Build picks a source: the host reads the manager's description
 * list, and a client parses the synced UI text. Each coloured line then gives a tint and a flavour
 * text, which is matched to an event object by normalised description and turned into an Ev
 * through FromEvent. The finished list is sorted by Type, and the static Last carries it across
 * the ship's departure. DayHooks patches weather, floor-generation and event-apply methods once,
 * forwarding each call to DayWeather, DayInterior or DayEvents.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Unity.Netcode;
using UnityEngine;

namespace PerfWatcher.DayInfo {

    /// <summary>
    /// One event row. Type starts at 99 so that an event whose type can't be read sorts after the
    /// six named types (0 to 5) in Build's sort.
    /// </summary>
    internal sealed class Ev {
        public string Name, Pretty, Color;
        public int Type = 99;
        public string Flavour;
        public string Line;
    }
    /// <summary>
    /// Available stays false when the event manager type is absent. Waiting is set only for a
    /// client whose list came out empty.
    /// </summary>
    internal sealed class EvView {
        public bool Available, Waiting;
        public List<Ev> List = new List<Ev>();
    }

    internal static class DayEvents {
        /// <summary>
        /// _init is set before the lookups, so Init runs them once even if they find nothing. _ok
        /// depends only on the event manager; _net may be missing on its own, and then SyncedText's
        /// catch turns any failure into null.
        /// </summary>
        static bool _init, _ok;
        static Type _em, _net;

        // bumped each time BCM applies a day's events
        internal static int Serial;

        internal static bool Available {
            get { Init(); return _ok; }
        }

        static void Init() {
            if (_init) return;
            _init = true;
            _em = Refl.T("BrutalCompanyMinus.Minus.EventManager");
            _net = Refl.T("BrutalCompanyMinus.Net");
            _ok = _em != null;
        }

        /// <summary>
        /// Runs as the Harmony postfix of ApplyEvents through DayHooks.AfterApply, so Serial
        /// changes once per applied day and a caller holding an older value can tell.
        /// </summary>
        internal static void AfterApply() => Serial++;

        /// <summary>
        /// Everything known about today's events.
        ///
        /// The host reads BCM's currentEventDescriptions. Otherwise the synced Net.Instance.textUI
        /// text is parsed up to "Other:". A host that found no lines falls back to currentEvents.
        /// While the ship is leaving or in orbit the last day's list stands in.
        /// </summary>
        internal static EvView Build() {
            Init();
            var v = new EvView();
            if (!_ok) return v;
            v.Available = true;
            try {
                var nm = NetworkManager.Singleton;
                // IsServer is true on a host as well as on a dedicated server, so only those read
                // the manager's lists directly.
                bool host = nm != null && nm.IsServer;

                var lines = new List<KeyValuePair<string, string>>();   // tint, flavour
                if (host) {
                    var descs = Refl.SGet(_em, "currentEventDescriptions") as System.Collections.IList;
                    if (descs != null) foreach (var o in descs) {
                            // The Line pattern needs a leading dash, so one is prepended to make
                            // bare description entries parse like the synced text. A non-string
                            // entry becomes just "-" and doesn't match.
                            var m = Line.Match("-" + (o as string));
                            if (m.Success) lines.Add(new KeyValuePair<string, string>(m.Groups[1].Value, Clean(m.Groups[2].Value)));
                        }
                }
                // Reached on clients, and on a host whose descriptions gave no lines.
                if (lines.Count == 0) {
                    var txt = SyncedText();
                    if (!string.IsNullOrEmpty(txt)) {
                        // Everything from the first "Other:" on is dropped, because the coloured
                        // lines after it are not events.
                        int i = txt.IndexOf("Other:", StringComparison.Ordinal);
                        if (i >= 0) txt = txt.Substring(0, i);     // "Other:" isn't an event
                        // Example: "- <color=#FF0000>Bees!</color>" gives tint "#FF0000" and
                        // flavour "Bees!". The lazy group stops at the first closing tag, and
                        // Singleline lets one span cross a line break.
                        foreach (Match m in Line.Matches(txt)) lines.Add(new KeyValuePair<string, string>(m.Groups[1].Value, Clean(m.Groups[2].Value)));
                    }
                }
                foreach (var kv in lines) {
                    // Skips header lines such as "Very Bad:": Norm turns that into "verybad",
                    // which is in TypeLine.
                    if (TypeLine.Contains(Norm(kv.Value))) continue;
                    var o = FindByDescription(kv.Value);
                    var e = o != null ? FromEvent(o) : new Ev();
                    e.Flavour = kv.Value;
                    // The event's own ColorHex wins, and the line's tint is used only when that is
                    // empty, including for unmatched lines.
                    if (string.IsNullOrEmpty(e.Color)) e.Color = kv.Key;
                    // HashSet.Add returns false for a flavour already seen, so each unmatched
                    // description is warned about once per process.
                    if (o == null && Unmatched.Add(kv.Value))
                        Plugin.Log.LogWarning("Day Info: no BCM event has the description \"" + kv.Value + "\"");
                    v.List.Add(e);
                }
                // Only the host can fall back to the raw currentEvents list, and only when no
                // described line produced an entry.
                if (v.List.Count == 0 && host) {
                    var cur = Refl.SGet(_em, "currentEvents") as System.Collections.IList;
                    if (cur != null) foreach (var o in cur) v.List.Add(FromEvent(o));
                }

                // List.Sort is not stable, so events with equal Type can come out in any order.
                v.List.Sort((a, b) => a.Type.CompareTo(b.Type));

                var som = StartOfRound.Instance;
                // Example: a non-empty list on the moon replaces Last. An empty list while leaving
                // or in orbit borrows Last.
                bool travelling = som != null && (som.shipIsLeaving || som.inShipPhase);
                if (v.List.Count > 0 && !travelling) Last = v.List;
                else if (v.List.Count == 0 && travelling && Last != null) v.List = Last;
                // Last is cleared when StartOfRound is missing or the ship phase is on. v keeps
                // its own reference, so a list substituted in this same call is still returned.
                if (som == null || som.inShipPhase) Last = null;
                if (v.List.Count == 0 && !host) v.Waiting = true;
            } catch (Exception e) {
                // Errs++ < 3 passes for 0, 1 and 2, so at most three failures are logged per
                // process.
                if (Errs++ < 3) Plugin.Log.LogWarning("Day Info: reading BCM events failed: " + e.Message);
            }
            return v;
        }

        /// Net.Instance.textUI.Value.
        static string SyncedText() {
            // Walks Net.Instance.textUI.Value by reflection. A missing link yields null, and any
            // exception is caught and yields null too.
            try {
                var net = Refl.SGet(_net, "Instance");
                var ui = Refl.Get(net, "textUI");
                var v = ui == null ? null : Refl.Get(ui, "Value");
                return v == null ? null : v.ToString();
            } catch { return null; }
        }

        /// <summary>
        /// Searched in this order and the first match returns, so an event present in currentEvents
        /// wins over the same description in the wider pools.
        /// </summary>
        static readonly string[] DescsFields = {
            "currentEvents", "forcedEvents", "events",
            "vanillaEvents", "moddedEvents", "customEvents", "disabledEvents"
        };

        /// <summary>
        /// Both sides go through Norm, and each stored description also goes through Clean, so
        /// case, spacing, punctuation, escaped quotes and &lt;br&gt; tags don't block a match. It
        /// returns null when no list holds a matching description.
        /// </summary>
        static object FindByDescription(string flav) {
            string key = Norm(flav);
            foreach (var f in DescsFields) {
                var list = Refl.SGet(_em, f) as System.Collections.IList;
                if (list == null) continue;
                foreach (var o in list) {
                    var descs = Refl.Get(o, "Descriptions") as System.Collections.IList;
                    if (descs == null) continue;
                    foreach (var d in descs) {
                        var s = d as string;
                        if (s != null && Norm(Clean(s)) == key) return o;
                    }
                }
            }
            return null;
        }

        static Ev FromEvent(object e) {
            var r = new Ev();
            if (e == null) return r;
            // Calls a public parameterless method named Name. If there is none, GetMethod gives
            // null, the Invoke throws, the catch swallows it, and the runtime type name is used
            // instead.
            try { r.Name = e.GetType().GetMethod("Name", Type.EmptyTypes).Invoke(e, null) as string; } catch { }
            if (string.IsNullOrEmpty(r.Name)) r.Name = e.GetType().Name;
            r.Pretty = Pretty(r.Name);
            r.Color = Refl.Str(e, "ColorHex");
            var t = Refl.Get(e, "Type");
            // Convert.ToInt32 accepts an enum or an integer field. If the value can't be
            // converted, Type keeps its default of 99.
            if (t != null) { try { r.Type = Convert.ToInt32(t); } catch { } }
            r.Line = DayTables.Event(r.Name);
            return r;
        }

        // lower case letters and digits only, so "hide and seek" matches "Hide and Seek"
        static string Norm(string s) {
            var b = new System.Text.StringBuilder(s.Length);
            foreach (var c in s) if (char.IsLetterOrDigit(c)) b.Append(char.ToLowerInvariant(c));
            return b.ToString();
        }

        /// <summary>
        /// Null becomes empty. Escaped apostrophes are unescaped, &lt;br&gt; tags turn into spaces,
        /// and the ends are trimmed.
        /// </summary>
        static string Clean(string s) => s == null ? "" : s.Replace("\\'", "'").Replace("<br>", " ").Trim();

        /// "VanillaEvent" -> "Vanilla Event", "weather_tweaks_event" -> "weather tweaks event",
        /// "TOOManyBeesEvent" -> "TOO Many Bees Event", "SetExclusivePurchase" -> "Set Exclusive Purchase"
        internal static string Pretty(string n) {
            // A space goes before an uppercase letter that follows a lowercase one, or that ends a
            // run of capitals before a lowercase letter. In "TOOMany", M gets a space because O is
            // upper and a is lower. Underscores become spaces, and an empty name gives "?".
            if (string.IsNullOrEmpty(n)) return "?";
            var b = new System.Text.StringBuilder(n.Length + 4);
            for (int i = 0; i < n.Length; i++) {
                char c = n[i];
                if (i > 0 && char.IsUpper(c) &&
                    (char.IsLower(n[i - 1]) || (i + 1 < n.Length && char.IsLower(n[i + 1]) && char.IsUpper(n[i - 1]))))
                    b.Append(' ');
                b.Append(c == '_' ? ' ' : c);
            }
            return b.ToString();
        }

        internal static readonly string[] TypeNames = { "very bad", "bad", "neutral", "good", "very good", "removed" };

        /// <summary>
        /// Maps 0 to 5 onto TypeNames. Anything else, including the default 99, reads "other".
        /// </summary>
        internal static string TypeName(int t) => t >= 0 && t < TypeNames.Length ? TypeNames[t] : "other";

        /// <summary>
        /// The tint is six to eight hex digits with an optional #. Group 2 is the text inside the
        /// colour tag.
        /// </summary>
        static readonly Regex Line = new Regex("-\\s*<color=(#?[0-9A-Fa-f]{6,8})>(.*?)</color>", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Unmatched grows by one entry per distinct unmatched flavour for the whole process.
        /// </summary>
        static readonly HashSet<string> Unmatched = new HashSet<string>();
        static List<Ev> Last;
        static int Errs;
        // type headers in the text, not events
        static readonly HashSet<string> TypeLine = new HashSet<string>(StringComparer.Ordinal) { "verybad", "bad", "neutral", "good", "verygood", "remove" };

    }

    internal static class DayHooks {
        internal const string HarmonyId = "example.perfwatcher.dayinfo";
        static bool _done;

        /// <summary>
        /// _done makes a second call a no-op. ok and missing count hooks installed versus hooks
        /// skipped or failed, for the single summary log line.
        /// </summary>
        internal static void Install() {
            if (_done) return;
            _done = true;
            Refl.Reset();
            var h = new HarmonyLib.Harmony(HarmonyId);
            int ok = 0, missing = 0;

            // Prefix+finalizer so the end of the pass runs even when SelectWeathers throws.
            var wt = Refl.T("WeatherTweaks.WeatherCalculation+WeatherTweaksWeatherAlgorithm");
            var vars = Refl.T("WeatherTweaks.Variables");
            if (wt != null && vars != null) {
                Patch(h, Refl.M(wt, "SelectWeathers"), "SelectWeathersPrefix", null, "SelectWeathersFinalizer", ref ok, ref missing);
                // Targets the overload that takes a SelectableLevel and a float. Its postfix
                // receives both arguments and the returned list.
                Patch(h, Refl.M(vars, "GetPlanetWeightedList", typeof(SelectableLevel), typeof(float)), null, "GetListPostfix", null, ref ok, ref missing);
            }

            var reg = Refl.T("WeatherRegistry.Networking.WeatherLevelData");
            if (reg != null) Patch(h, Refl.M(reg, "UpdateLevelWeathers"), "BeforeSyncedWeathers", null, null, ref ok, ref missing);

            // RoundManager is a game type, so this patch is attempted even when none of the
            // optional types exist.
            Patch(h, Refl.M(typeof(RoundManager), "GenerateNewFloor"), "BeforeGenerate", null, null, ref ok, ref missing);

            var bcm = Refl.T("BrutalCompanyMinus.Minus.EventManager");
            if (bcm != null) Patch(h, Refl.M(bcm, "ApplyEvents"), null, "AfterApply", null, ref ok, ref missing);

            Plugin.Log.LogInfo("Day Info capture hooks: " + ok + " installed" + (missing > 0 ? ", " + missing + " missing (those sections hide themselves)" : ""));
        }

        /// <summary>
        /// A null target only counts as missing. Handlers are looked up by name among DayHooks'
        /// static non-public methods. The fourth Patch argument is the transpiler slot, left null,
        /// and a throwing Patch is counted and logged rather than rethrown.
        /// </summary>
        static void Patch(HarmonyLib.Harmony h, MethodInfo target, string prefix, string postfix, string finalizer, ref int ok, ref int missing) {
            if (target == null) { missing++; return; }
            try {
                h.Patch(target,
                    prefix == null ? null : new HarmonyLib.HarmonyMethod(typeof(DayHooks).GetMethod(prefix, BindingFlags.Static | BindingFlags.NonPublic)),
                    postfix == null ? null : new HarmonyLib.HarmonyMethod(typeof(DayHooks).GetMethod(postfix, BindingFlags.Static | BindingFlags.NonPublic)),
                    null,
                    finalizer == null ? null : new HarmonyLib.HarmonyMethod(typeof(DayHooks).GetMethod(finalizer, BindingFlags.Static | BindingFlags.NonPublic)));
                ok++;
            } catch (Exception e) { missing++; Plugin.Log.LogWarning("Day Info: couldn't hook " + target.DeclaringType + "." + target.Name + ": " + e.Message); }
        }

        static void SelectWeathersPrefix() => DayWeather.SelectWeathersPrefix();

        /// <summary>
        /// Returning __exception unchanged makes Harmony rethrow the original error after the
        /// capture pass is closed, and returns null when nothing was thrown.
        /// </summary>
        static System.Exception SelectWeathersFinalizer(System.Exception __exception) { DayWeather.SelectWeathersFinalizer(); return __exception; }

        /// <summary>
        /// Harmony binds level and difficulty by parameter name and injects the target's return
        /// value as __result.
        /// </summary>
        static void GetListPostfix(SelectableLevel level, float difficulty, object __result) => DayWeather.GetListPostfix(level, difficulty, __result);

        static void BeforeSyncedWeathers() => DayWeather.BeforeSyncedWeathers();

        static void BeforeGenerate() => DayInterior.BeforeGenerate();

        static void AfterApply() => DayEvents.AfterApply();
    }
}
