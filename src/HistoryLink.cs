/*
 * Feeds the Day Info panel with extra lines from four optional mods, read by reflection alone, and
 * builds the plain weather and interior lines and the text they are rendered as. FoldSig folds a
 * signature of the extra state into the caller's signature, recomputed at most every quarter
 * second. The Short and Full methods append escaped lines to a caller's StringBuilder, and
 * InsertInBlock tucks a line into a section block the caller opened at a given offset.
 * ExtraCfg.Bind has to run first: until then every toggle reads as off. The MoonHistory reader
 * switches itself off for the session after a version mismatch or three failed reads in a row, and
 * the fallback lines catch their own errors and log only the first three.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace PerfWatcher
{
    /// Reads MoonHistory's record for the current moon, reflection only, fail-dead
    /// exactly like Size/Signal/Matrix. We render its short/full lines verbatim and
    /// re-read nothing else: MoonHistory owns its wording.
    
    internal static class HistoryLink
    {
        /// <summary>
        /// _looked records that the one-time lookup has run. _dead switches MoonHistory off for the
        /// rest of the session, since nothing here clears it. _fails counts failed reads in a row,
        /// and any successful read puts it back to 0.
        /// </summary>
        static bool _looked, _dead;
        static int _fails;
        /// <summary>
        /// Resolved once in Ready. Only _avail has to exist; the other three may stay null, and
        /// Read then returns null for them.
        /// </summary>
        static PropertyInfo _avail, _serial, _short, _full;

        /// <summary>
        /// Gates every public reader and returns MoonHistory's own Available flag. It returns false
        /// while the toggle is off or unbound, before frame 120, and once the link is dead. A
        /// missing type or an ApiVersion other than int 1 kills the link on the first lookup.
        /// </summary>
        static bool Ready()
        {
            if (_dead) return false;
            if (DayInfo.ExtraCfg.ShowMoonHistory == null || !DayInfo.ExtraCfg.ShowMoonHistory.Value) return false;
            if (!_looked)
            {
                // The plugin is a soft dependency: resolve it late.
                if (Time.frameCount < 120) return false;
                _looked = true;
                try
                {
                    Type api = DayInfo.Refl.T("MoonHistory.HistoryApi");
                    if (api == null) { _dead = true; return false; }
                    FieldInfo ver = api.GetField("ApiVersion", BindingFlags.Public | BindingFlags.Static);
                    // Handles ApiVersion both as a const and as a static field. If it is absent or
                    // not an int, the check below fails.
                    object version = ver == null ? null : (ver.IsLiteral ? ver.GetRawConstantValue() : ver.GetValue(null));
                    if (!(version is int) || (int)version != 1)
                    {
                        _dead = true;
                        Plugin.Log.LogWarning("MoonHistory found but its HistoryApi version isn't 1; Day Info won't show its record");
                        return false;
                    }
                    _avail = api.GetProperty("Available", BindingFlags.Public | BindingFlags.Static);
                    _serial = api.GetProperty("Serial", BindingFlags.Public | BindingFlags.Static);
                    _short = api.GetProperty("ShortLine", BindingFlags.Public | BindingFlags.Static);
                    _full = api.GetProperty("FullLines", BindingFlags.Public | BindingFlags.Static);
                    // Without Available nothing can be gated, so the link dies. Missing ShortLine,
                    // FullLines or Serial only make their own readers return null or -1.
                    if (_avail == null) { _dead = true; return false; }
                }
                catch { _dead = true; return false; }
            }
            // Available is read on every call. A value that is not a bool makes the cast throw,
            // and that counts as a failure.
            try { bool a = (bool)_avail.GetValue(null, null); _fails = 0; return a; }
            catch { Fail(); return false; }
        }

        /// <summary>
        /// Counts failures in a row. Two failures, a success and then one more failure leaves the
        /// count at 1. A third failure in a row kills the link and logs once, because the !_dead
        /// check stops a second warning.
        /// </summary>
        static void Fail()
        {
            if (++_fails >= 3 && !_dead)
            {
                _dead = true;
                Plugin.Log.LogWarning("MoonHistory integration turned off for this session after 3 errors in a row");
            }
        }

        /// <summary>
        /// Each call makes two reflective reads, Available and then the line, and a failure in
        /// either one counts. A result that is not a string or string[] reads as null.
        /// </summary>
        internal static string ShortLine() { if (!Ready()) return null; return Read(_short) as string; }
        internal static string[] FullLines() { if (!Ready()) return null; return Read(_full) as string[]; }
        /// <summary>
        /// -1 means there is no serial to use, and ExtraSig leaves negative values out of its hash.
        /// </summary>
        internal static int Serial() { if (!Ready()) return -1; object v = Read(_serial); return v is int ? (int)v : -1; }

        /// <summary>
        /// A null property returns null without counting as a failure.
        /// </summary>
        static object Read(PropertyInfo p)
        {
            if (p == null) return null;
            try { object v = p.GetValue(null, null); _fails = 0; return v; }
            catch { Fail(); return null; }
        }
    }
    // The settings for the extra lines below.
    
} // namespace PerfWatcher

namespace PerfWatcher.DayInfo
{
    /// <summary>
    /// Four toggles for the extra lines. Each is null until Bind runs.
    /// </summary>
    internal static class ExtraCfg
    {
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowMoonHistory;
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowSizeScaling;
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowSignalInterference;
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowLeMatrix;

        internal static void Bind(BepInEx.Configuration.ConfigFile cfg)
        {
            ShowMoonHistory = cfg.Bind("DayInfo", "ShowMoonHistory", true,
                "Show MoonHistory's record for this moon on the Day Info panel (visits, hauls, deaths, what the moon threw at you). Needs MoonHistory; nothing shows without it.");
            ShowSizeScaling = cfg.Bind("DayInfo", "ShowSizeScaling", true,
                "Show SizeScaling's line in the full view's Interior block (today's size against the reference size, and the multipliers that aren't 1). Needs SizeScaling; nothing shows without it or when nothing was scaled.");
            ShowSignalInterference = cfg.Bind("DayInfo", "ShowSignalInterference", true,
                "Show SignalInterference's radio line in the Weather block (on the moon once it has shown itself, in orbit the routed moon's chance). Needs SignalInterference; nothing shows without it.");
            ShowLeMatrix = cfg.Bind("DayInfo", "ShowLeMatrix", true,
                "Show LeMatrix's line in the full view's Interior block. LeMatrix only fills it when its own Integration.ShowInPerfWatcher is on (off by default), and only on the host. Needs LeMatrix; nothing shows without it.");
        }

        /// <summary>
        /// An unbound entry reads as off, so nothing extra is read before Bind.
        /// </summary>
        internal static bool On(BepInEx.Configuration.ConfigEntry<bool> e) { return e != null && e.Value; }
    }

    /// Builds the extra Day Info lines. Every reader is reflection only and fail-dead
    /// through FieldLink.
    
    internal static class DayExtras
    {
        // Field indexes, in the order the FieldLinks below list them.
        const int S_Valid = 0, S_LevelId = 1, S_Size = 2, S_RefSize = 3, S_Scrap = 4, S_Value = 5,
            S_Inside = 6, S_Outside = 7, S_Traps = 8, S_Spawn = 9, S_Note = 10, S_Serial = 11;
        /// <summary>
        /// Positions in the field name lists passed to the FieldLinks below. Changing the order of
        /// those names without changing these constants makes reads land on the wrong field.
        /// </summary>
        const int I_Short = 0, I_Orbit = 1;
        const int M_Rolled = 0, M_Planned = 1, M_Active = 2, M_Pending = 3, M_Last = 4;

        /// <summary>
        /// The names follow the S_ constants, so S_Serial = 11 is "Serial".
        /// </summary>
        static readonly FieldLink Size = new FieldLink("SizeScaling.ScalingState", "SizeScaling",
            "Valid", "LevelId", "Size", "RefSize", "ScrapCount", "ScrapValue", "InsidePower", "OutsidePower",
            "Traps", "SpawnRate", "Note", "Serial");

        static readonly FieldLink Signal = new FieldLink("SignalInterference.InterferenceState", "SignalInterference",
            "ShortLine", "OrbitLine");

        static readonly FieldLink Matrix = new FieldLink("LeMatrix.MatrixState", "LeMatrix",
            "Rolled", "PlannedAt", "Active", "Pending", "LastResult");

        const float PollEvery = 0.25f;
        /// <summary>
        /// Starts at -1 so the first FoldSig call always polls. _extraSig keeps the last result
        /// between polls.
        /// </summary>
        static float _nextPoll = -1f;
        static int _extraSig;

        // Polled every PollEvery seconds; the extra part is 0 when nothing extra is on.
        
        internal static int FoldSig(int sig)
        {
            // Also polls again when the clock reads more than 0.5 s before the last deadline, so a
            // clock that has gone backwards cannot keep the cached value stuck.
            float now = Time.realtimeSinceStartup;
            if (now >= _nextPoll || now < _nextPoll - 0.5f)
            {
                _nextPoll = now + PollEvery;
                try { _extraSig = ExtraSig(); } catch { _extraSig = 0; }
            }
            // Example: sig 7 with _extraSig 12 gives 7*31+12 = 229. When every extra is off or the
            // poll threw, the result is sig*31.
            return sig * 31 + _extraSig;
        }

        // Off reads nothing.
        static int ExtraSig()
        {
            // Each enabled and ready source is mixed in with h*31+value, so a change in any of
            // them changes the result. A toggle that is off keeps its mod from being read at all.
            int h = 0;
            if (ExtraCfg.On(ExtraCfg.ShowMoonHistory))
            {
                int s = HistoryLink.Serial();
                if (s >= 0) h = h * 31 + s;
            }
            if (ExtraCfg.On(ExtraCfg.ShowSizeScaling) && Size.Ready())
                h = h * 31 + Size.Int(S_Serial, 0);
            if (ExtraCfg.On(ExtraCfg.ShowSignalInterference) && Signal.Ready())
            {
                // The two strings are hashed instead of tracked by a serial, so any change in
                // their text shows up.
                h = h * 31 + DayText.Hash(Signal.Str(I_Short));
                h = h * 31 + DayText.Hash(Signal.Str(I_Orbit));
            }
            if (ExtraCfg.On(ExtraCfg.ShowLeMatrix) && Matrix.Ready())
            {
                h = h * 31 + (Matrix.Bool(M_Rolled) ? 1 : 0);
                // Scaled by 1000 so that fractional changes count. 2.5 gives 2500, and the
                // unplanned default -1 gives -1000.
                h = h * 31 + (int)(Matrix.Float(M_Planned, -1f) * 1000f);
                h = h * 31 + Matrix.Int(M_Active, 0);
                h = h * 31 + Matrix.Int(M_Pending, 0);
                h = h * 31 + DayText.Hash(Matrix.Str(M_Last));
            }
            return h;
        }

        internal static void SignalShort(System.Text.StringBuilder sb, bool onMoon)
        {
            // On the moon this shows ShortLine, in orbit OrbitLine.
            string line = SignalText(onMoon);
            if (line != null) sb.Append(line).Append('\n');
        }

        internal static void HistoryShort(System.Text.StringBuilder sb)
        {
            string line = HistoryLink.ShortLine();
            // A null or empty line adds nothing.
            if (!string.IsNullOrEmpty(line)) sb.Append(DayText.Esc(line)).Append('\n');
        }

        /// <summary>
        /// mark is the offset where the caller's block starts, and InsertInBlock uses it to decide
        /// whether the block's trailing blank line can take the line.
        /// </summary>
        internal static void SignalFull(System.Text.StringBuilder sb, int mark, bool onMoon)
        {
            string line = SignalText(onMoon);
            if (line != null) DayText.InsertInBlock(sb, mark, line);
        }

        internal static void InteriorExtras(System.Text.StringBuilder sb, int mark, SelectableLevel level, bool onMoon)
        {
            // Both lines only make sense on the moon. Scaling goes in before LeMatrix, and each
            // insert keeps exactly one blank line at the end of the block.
            if (!onMoon) return;
            string line = ScalingText(level);
            if (line != null) DayText.InsertInBlock(sb, mark, line);
            string m = MatrixText();
            if (m != null) DayText.InsertInBlock(sb, mark, m);
        }

        internal static void HistoryFull(System.Text.StringBuilder sb)
        {
            string[] lines = HistoryLink.FullLines();
            // An empty array adds nothing, so no empty header appears.
            if (lines == null || lines.Length == 0) return;
            DayText.HistoryBlock(sb, lines);
        }

        static string SignalText(bool onMoon)
        {
            if (!ExtraCfg.On(ExtraCfg.ShowSignalInterference)) return null;
            if (!Signal.Ready()) return null;
            // The line is escaped here, so the Short and Full paths show the same text.
            string line = Signal.Str(onMoon ? I_Short : I_Orbit);
            return string.IsNullOrEmpty(line) ? null : DayText.Esc(line);
        }

        static string ScalingText(SelectableLevel level)
        {
            if (!ExtraCfg.On(ExtraCfg.ShowSizeScaling)) return null;
            if (!Size.Ready()) return null;
            // A roll made for another moon is stale and not shown.
            if (!Size.Bool(S_Valid)) return null;
            int lvl = Size.Int(S_LevelId, -1);
            // A LevelId of -1 or a null level skips the moon check and the roll is shown.
            if (lvl >= 0 && level != null && lvl != level.levelID) return null;
            // Unread multipliers default to 1 and so count as unscaled, which drops them from
            // ScalingLine. The order must match MultLabels.
            float[] m = new float[] { Size.Float(S_Scrap, 1f), Size.Float(S_Value, 1f), Size.Float(S_Inside, 1f),
                Size.Float(S_Outside, 1f), Size.Float(S_Traps, 1f), Size.Float(S_Spawn, 1f) };
            // A size that can't be read defaults to 0, which ScalingLine shows as "?".
            string line = DayText.ScalingLine(Size.Float(S_Size, 0f), Size.Float(S_RefSize, 0f), m, Size.Str(S_Note));
            return line == null ? null : DayText.Esc(line);
        }

        static string MatrixText()
        {
            if (!ExtraCfg.On(ExtraCfg.ShowLeMatrix)) return null;
            if (!Matrix.Ready()) return null;
            bool rolled = Matrix.Bool(M_Rolled);
            float plannedAt = Matrix.Float(M_Planned, -1f);
            int active = Matrix.Int(M_Active, 0);
            int pending = Matrix.Int(M_Pending, 0);
            string last = Matrix.Str(M_Last);
            // Leaves the line out until LeMatrix has anything to report.
            if (!DayText.MatrixFilled(rolled, plannedAt, active, pending, last)) return null;
            return DayText.Esc(DayText.MatrixLine(rolled, plannedAt, active, pending, last));
        }
    }

    /// <summary>
    /// The plain weather and interior lines. A failure is logged a few times and
    /// the line is left out.
    /// </summary>
    internal static class DayFallback
    {
        const string Grey = "#9a9a9a";

        // WeatherRegistry's WeatherManager.GetCurrentWeatherName, looked up once.
        // Null when the mod is gone; the vanilla weather enum then names the line.
        static bool _wrLooked;
        /// <summary>
        /// The lookup runs once. A null result stays for the session, and the vanilla enum names
        /// the weather from then on.
        /// </summary>
        static MethodInfo _wrName;

        /// <summary>
        /// Counts every failure in this class for the whole session, and only the first three are
        /// logged.
        /// </summary>
        static int _errors;
        /// <summary>
        /// Set by NoteSizeError and never cleared.
        /// </summary>
        static bool _sizeMissing;
        
        internal static void WeatherShort(System.Text.StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            try
            {
                string w = WeatherName(level);
                if (w == null) return;
                // In orbit the line is labelled as a forecast.
                sb.Append(onMoon ? "Weather: " : "Forecast: ").Append(DayText.Esc(w)).Append('\n');
            }
            catch (Exception ex) { Fail(ex); }
        }

        internal static void WeatherFull(System.Text.StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            try
            {
                string w = WeatherName(level);
                if (w == null) return;
                sb.Append("<b>WEATHER</b>").Append(onMoon ? "" : " (forecast)").Append('\n');
                sb.Append(DayText.Esc(w)).Append('\n');
                // A missing description adds no grey line, but the block still ends with a blank
                // line.
                AppendDescription(sb, Describe(w, true));
                sb.Append('\n');
            }
            catch (Exception ex) { Fail(ex); }
        }

        // The weather name for the given level.
        internal static string WeatherName(SelectableLevel level)
        {
            if (level == null) return null;
            string name = null;
            MethodInfo m = WrNameMethod();
            if (m != null)
            {
                // The mod's method is called with false as its second argument, and a throw or a
                // non-string result falls back to the enum below.
                try { name = m.Invoke(null, new object[] { level, false }) as string; }
                catch { name = null; }
            }
            // The enum name may be "None", which PlainWeather turns into "Clear".
            if (string.IsNullOrEmpty(name)) name = level.currentWeather.ToString();
            return PlainWeather(name);
        }

        // Pure on a string, so it is testable without a level. An empty or "None"
        // name reads as Clear.
        internal static string PlainWeather(string name)
        {
            // Example: " none " trims to "none" and gives "Clear", while " Rainy " gives "Rainy".
            if (name == null) return "Clear";
            name = name.Trim();
            if (name.Length == 0 || string.Equals(name, "None", StringComparison.OrdinalIgnoreCase))
                return "Clear";
            return name;
        }

        static MethodInfo WrNameMethod()
        {
            if (_wrLooked) return _wrName;
            _wrLooked = true;
            try
            {
                Type wm = Refl.T("WeatherRegistry.WeatherManager");
                if (wm != null)
                {
                    MethodInfo m = Refl.M(wm, "GetCurrentWeatherName", new Type[] { typeof(SelectableLevel), typeof(bool) });
                    // Accepted only when it is static and returns string; otherwise _wrName stays
                    // null.
                    if (m != null && m.IsStatic && m.ReturnType == typeof(string)) _wrName = m;
                }
            }
            catch { _wrName = null; }
            return _wrName;
        }

        internal static void InteriorShort(System.Text.StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            try
            {
                // The interior is shown only on the moon, because the dungeon is generated there.
                if (!onMoon) return;
                string interior = InteriorName();
                if (interior == null) return;
                sb.Append("Interior: ").Append(DayText.Esc(interior)).Append('\n');
            }
            catch (Exception ex) { Fail(ex); }
        }

        internal static void InteriorFull(System.Text.StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            try
            {
                if (!onMoon) return;
                string interior = InteriorName();
                if (interior == null) return;
                sb.Append("<b>INTERIOR</b>\n");
                sb.Append(DayText.Esc(interior)).Append('\n');
                AppendDescription(sb, Describe(interior, false));
                sb.Append('\n');
            }
            catch (Exception ex) { Fail(ex); }
        }

        internal static string InteriorName()
        {
            RoundManager rm = RoundManager.Instance;
            // Null until the dungeon has finished generating, so no stale or half-built layout
            // gets named.
            if (rm == null || !rm.dungeonCompletedGenerating) return null;
            string flow = null;
            try
            {
                // The running generator's flow comes first. The flow table indexed by
                // currentDungeonType is the bounds-checked fallback.
                var dg = rm.dungeonGenerator != null ? rm.dungeonGenerator.Generator : null;
                if (dg != null && dg.DungeonFlow != null) flow = dg.DungeonFlow.name;
            }
            catch { flow = null; }
            if (string.IsNullOrEmpty(flow))
            {
                try
                {
                    var flows = rm.dungeonFlowTypes;
                    int i = rm.currentDungeonType;
                    if (flows != null && i >= 0 && i < flows.Length && flows[i] != null
                        && flows[i].dungeonFlow != null) flow = flows[i].dungeonFlow.name;
                }
                catch { flow = null; }
            }
            if (!string.IsNullOrEmpty(flow)) return FlowName(flow);
            return null;
        }

        /// <summary>
        /// The three Level1 flow variants all become Facility. Unknown names are returned trimmed
        /// but otherwise raw, so a modded interior still gets a name.
        /// </summary>
        internal static string FlowName(string flow)
        {
            if (flow == null) return null;
            flow = flow.Trim();
            switch (flow)
            {
                case "Level1Flow":
                case "Level1Flow3Exits":
                case "Level1FlowExtraLarge":
                    return "Facility";
                case "Level2Flow":
                    return "Haunted Mansion";
                case "Level3Flow":
                    return "Mineshaft";
                default:
                    return flow;
            }
        }

        static string Describe(string name, bool weather)
        {
            try
            {
                // EnsureLoaded runs before every lookup, and any exception here means no
                // description line rather than a failed block.
                DayTables.EnsureLoaded();
                return weather ? DayTables.Weather(name) : DayTables.Interior(name);
            }
            catch { return null; }
        }

        static void AppendDescription(System.Text.StringBuilder sb, string desc)
        {
            if (string.IsNullOrEmpty(desc)) return;
            // The description is indented two spaces and greyed out, the same way HistoryBlock
            // shows detail lines.
            sb.Append("  <color=").Append(Grey).Append('>').Append(DayText.Esc(desc)).Append("</color>\n");
        }

        static void Fail(Exception ex)
        {
            _errors++;
            if (_errors <= 3)
                Plugin.Log.LogWarning("Day Info: plain weather/interior line failed: " + ex.Message);
        }

        // Notes when reading SizeScaling's state failed because an assembly, type or
        // member could not be loaded, as opposed to any other error.
        internal static bool SizeMissing() { return _sizeMissing; }
        /// <summary>
        /// A non-Exception argument becomes null through the as cast, and IsLoadFailure returns
        /// false for it.
        /// </summary>
        internal static void NoteSizeError(object e) { if (IsLoadFailure(e as Exception)) _sizeMissing = true; }
        internal static bool IsLoadFailure(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return e is System.IO.FileNotFoundException || e is System.IO.FileLoadException
                || e is TypeLoadException || e is MissingMethodException
                || e is MissingFieldException || e is BadImageFormatException;
        }
    }

    /// <summary>
    /// The pure text builders, separated from the game and from BepInEx so they are
    /// testable without either.
    /// </summary>
    internal static class DayText
    {
        internal const string Grey = "#9a9a9a";

        // Rich text from another mod can carry tags of its own. Replacing '<' keeps
        // the text and stops the tag from being interpreted.
        internal static string Esc(string s)
        {
            // '<' becomes a look-alike character, so the text still reads the same. A string with
            // no '<', null or empty comes back unchanged.
            if (string.IsNullOrEmpty(s) || s.IndexOf('<') < 0) return s;
            return s.Replace('<', '‹');
        }

        // Keeps a section block ending in exactly one blank line no matter whether the
        // previous line already ended one.
        internal static void InsertInBlock(System.Text.StringBuilder sb, int mark, string line)
        {
            if (string.IsNullOrEmpty(line)) return;
            int n = sb.Length;
            // If the buffer has grown past mark and ends in a blank line, the line goes just
            // before the last newline. Example: "A\n\n" becomes "A\nL\n\n". Otherwise the previous
            // line is closed and a new ending is added: "A" becomes "A\nL\n\n". The n > mark check
            // stops a blank line at or before mark, which belongs to the previous block, from
            // being reused.
            if (n > mark && n >= 2 && sb[n - 1] == '\n' && sb[n - 2] == '\n')
                sb.Insert(n - 1, line + "\n");
            else
            {
                if (n > 0 && sb[n - 1] != '\n') sb.Append('\n');
                sb.Append(line).Append('\n').Append('\n');
            }
        }

        // MoonHistory's FullLines: the first is the bold header, lines indented by two
        // spaces are details shown in grey, everything escaped.
        internal static void HistoryBlock(System.Text.StringBuilder sb, string[] lines)
        {
            // A null or empty header leaves the whole block out, even if detail lines exist.
            if (lines == null || lines.Length == 0 || string.IsNullOrEmpty(lines[0])) return;
            int n = sb.Length;
            // Makes sure a blank line sits before the block when the buffer is not empty. "A" and
            // "A\n" both become "A\n\n", and "A\n\n" stays as it is.
            if (n > 0)
            {
                if (sb[n - 1] != '\n') sb.Append('\n');
                n = sb.Length;
                if (n < 2 || sb[n - 2] != '\n') sb.Append('\n');
            }
            sb.Append("<b>").Append(Esc(lines[0])).Append("</b>\n");
            for (int i = 1; i < lines.Length; i++)
            {
                string l = lines[i];
                if (l == null) continue;
                // Exactly two leading spaces are taken off, and anything deeper keeps its extra
                // indentation inside the grey span.
                if (l.StartsWith("  ", StringComparison.Ordinal))
                    sb.Append("  <color=").Append(Grey).Append('>').Append(Esc(l.Substring(2))).Append("</color>\n");
                else sb.Append(Esc(l)).Append('\n');
            }
            sb.Append('\n');
        }

        /// <summary>
        /// Invariant culture always gives a '.' decimal point and two places, so 1.5 becomes
        /// "1.50".
        /// </summary>
        internal static string F2(float f) { return f.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }

        // SizeScaling's line, built from its numbers. Null when nothing was scaled and
        // there is no note.
        static readonly string[] MultLabels = new string[] { "scrap", "value", "inside power", "outside power", "traps", "spawns" };

        /// <summary>
        /// Example: size 1.2, refSize 1, multipliers {1, 1.5, 1, 1, 1, 1} and no note give "Size
        /// scaling: 1.20 vs 1.00 | value x1.50". The compare against 1 is exact, so 1.0001 is
        /// listed.
        /// </summary>
        internal static string ScalingLine(float size, float refSize, float[] mults, string note)
        {
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            if (mults != null)
                for (int i = 0; i < mults.Length && i < MultLabels.Length; i++)
                    if (mults[i] != 1f) parts.Add(MultLabels[i] + " x" + F2(mults[i]));
            note = note == null ? "" : note.Trim();
            // Null means there is nothing to show, and the callers add no line for it.
            if (parts.Count == 0 && note.Length == 0) return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder("Size scaling: ");
            sb.Append(size > 0f ? F2(size) : "?");
            if (refSize > 0f) sb.Append(" vs ").Append(F2(refSize));
            if (parts.Count > 0) sb.Append(" | ").Append(string.Join(", ", parts.ToArray()));
            if (note.Length > 0) sb.Append(" | ").Append(NoteText(note, size));
            return sb.ToString();
        }

        // Capped and raised notes are reworded to show the size they were clamped to;
        // anything else is shown as is.
        internal static string NoteText(string note, float size)
        {
            string side = null;
            if (note.StartsWith("capped from ", StringComparison.Ordinal)) side = "capped";
            else if (note.StartsWith("raised from ", StringComparison.Ordinal)) side = "raised";
            // Without a clamped size there is nothing to put after the arrow, so the note is shown
            // as it came.
            if (side == null || size <= 0f) return note;
            // Example: "capped from 2.5; ok" with size 2 skips the 12 characters of "capped from
            // ", takes "2.5" up to the semicolon and keeps "; ok", giving "size capped 2.5 ->
            // 2.00; ok".
            int start = side.Length + " from ".Length;
            int semi = note.IndexOf(';', start);
            string from = (semi < 0 ? note.Substring(start) : note.Substring(start, semi - start)).Trim();
            string rest = semi < 0 ? "" : note.Substring(semi);
            return "size " + side + " " + from + " -> " + F2(size) + rest;
        }

        // --- LeMatrix ---------------------------------------------------------

        // Filled once the mod has rolled or planned, or has anything to report.
        internal static bool MatrixFilled(bool rolled, float plannedAt, int active, int pending, string last)
        {
            // A plannedAt of -1, the default when it can't be read, counts as not planned.
            return rolled || plannedAt >= 0f || active > 0 || pending > 0 || !string.IsNullOrEmpty(last);
        }

        internal static string MatrixLine(bool rolled, float plannedAt, int active, int pending, string last)
        {
            last = last == null ? "" : last.Trim();
            // This branch is taken when nothing was rolled, changed or pending, even if a plan
            // time exists. A last result that already says "no event today" is not repeated.
            if (!rolled && active <= 0 && pending <= 0)
            {
                if (last.Length == 0 || last == "no event today") return "LeMatrix: no event today";
                return "LeMatrix: no event today | " + last;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder("LeMatrix: ");
            // Example: planned 3.5, active 2, pending 1 and last "x" give "LeMatrix: planned 3.50
            // | 2 changed, 1 pending | last: x".
            if (plannedAt >= 0f) sb.Append("planned ").Append(F2(plannedAt)).Append(" | ");
            sb.Append(active).Append(" changed, ").Append(pending).Append(" pending");
            if (last.Length > 0) sb.Append(" | last: ").Append(last);
            return sb.ToString();
        }

        /// <summary>
        /// Null hashes to 0, so in ExtraSig a missing line and an unread line add the same value.
        /// </summary>
        internal static int Hash(string s) { return s == null ? 0 : s.GetHashCode(); }
    }
} // namespace PerfWatcher.DayInfo
