/*
 * Declares every setting of the plug-in as a static ConfigEntry and creates them all in Bind, each
 * with its section, key, default and description. Until Bind runs, every field is null, so Bind
 * has to come before anything reads these entries.
 */
using BepInEx.Configuration;

namespace PerfWatcher
{
    /// <summary>The settings, bound in BepInEx/config/talvotor.perfwatcher.cfg.</summary>
    internal static class Cfg
    {
        /// <summary>
        /// Key settings are kept as text in combo form, such as "Shift+P" or "Ctrl+Alt+O", the same
        /// form as their defaults.
        /// </summary>
        internal static ConfigEntry<string> ToggleKey, PageKey, SnapshotKey, DayKey, DayViewKey, ExtraMethods;
        internal static ConfigEntry<bool> PerModTiming, EnginePhases, ShowGraph;
        internal static ConfigEntry<TimingScope> Scope;
        internal static ConfigEntry<float> StutterThresholdMs, MaxFileSizeMB, Scale, DayScale;
        internal static ConfigEntry<int> SummaryIntervalSeconds, LogSpamLinesPerSecond, MaxSessionFiles, UpdatesPerSecond, WarnFps, BadFps;
        internal static ConfigEntry<Corner> OverlayCorner, DayCorner;
        internal static ConfigEntry<bool> DayShowMimic, DayShowCrew, DayShowUsual, DayShowScrapMult, DayShowFlavour;

        /// <summary>
        /// BepInEx's Bind returns an entry holding the value already saved under the same section
        /// and key, or the default when there is none. Renaming a section or key therefore drops a
        /// user's saved value back to the default.
        /// </summary>
        internal static void Bind(ConfigFile c)
        {
            ToggleKey = c.Bind("Keys", "ToggleKey", "P", "Starts and ends a monitoring session (e.g. P, F9, Ctrl+Alt+O).");
            PageKey = c.Bind("Keys", "PageKey", "Shift+P", "Steps to the next overlay page.");
            SnapshotKey = c.Bind("Keys", "SnapshotKey", "Ctrl+P", "Writes a snapshot of everything to the session log.");
            DayKey = c.Bind("Keys", "DayKey", "I", "Opens and closes the Day Info panel.");
            DayViewKey = c.Bind("Keys", "DayViewKey", "Shift+I", "Switches the Day Info panel between the short and the full view.");

            PerModTiming = c.Bind("Timing", "PerModTiming", true, "Time each mod's scripts, Harmony patches and coroutines.");
            // The value is an enum, so the file accepts only TimingScope's names, with Lite as the
            // default.
            Scope = c.Bind("Timing", "Scope", TimingScope.Lite, "Lite times mods only; Full also times game, DunGen and Netcode code and lifecycle methods.");
            EnginePhases = c.Bind("Timing", "EnginePhases", true, "Time each step of the engine's player loop (physics, rendering, scripts, waiting, ...).");
            // Types are separated by ';' and each type's methods by ','. Each type is given by its
            // full name, followed by ':'.
            ExtraMethods = c.Bind("Timing", "ExtraMethods", "", "More methods to time, as Full.Type.Name:Method1,Method2;Other.Type:Method.");

            // Frame times are compared in milliseconds: at the default of 50, a 51 ms frame counts
            // as a stutter.
            StutterThresholdMs = c.Bind("Log", "StutterThresholdMs", 50f, "A frame longer than this many milliseconds counts as a stutter.");
            SummaryIntervalSeconds = c.Bind("Log", "SummaryIntervalSeconds", 10, "Seconds between two summary lines in the session log.");
            // With the defaults, a source has to write at least 150 lines over three straight
            // seconds, 50 in each, to be reported.
            LogSpamLinesPerSecond = c.Bind("Log", "LogSpamLinesPerSecond", 50, "A log source writing this many lines a second for three seconds is reported as spam.");
            MaxFileSizeMB = c.Bind("Log", "MaxFileSizeMB", 50f, "Past this size the session log keeps events but drops summaries.");
            MaxSessionFiles = c.Bind("Log", "MaxSessionFiles", 5, "How many session logs to keep; older ones are deleted.");

            UpdatesPerSecond = c.Bind("Overlay", "UpdatesPerSecond", 4, "How often a second the overlay text is rebuilt.");
            ShowGraph = c.Bind("Overlay", "ShowGraph", true, "Draw the frame-time graph on the Summary page.");
            // The two thresholds form bands: at the defaults, 45 fps shows amber and 25 fps shows
            // red.
            WarnFps = c.Bind("Overlay", "WarnFps", 60, "Below this frame rate numbers turn amber.");
            BadFps = c.Bind("Overlay", "BadFps", 30, "Below this frame rate numbers turn red.");
            Scale = c.Bind("Overlay", "Scale", 1f, "Overlay size, relative to a 1080-pixel-high screen.");
            OverlayCorner = c.Bind("Overlay", "OverlayCorner", Corner.TopLeft, "Which corner of the screen the overlay sits in.");

            DayShowMimic = c.Bind("DayInfo", "DayShowMimic", true, "Show Mimic+ radio activity (on the panel, the overlay and in the log) when Mimic+ is installed.");
            DayShowCrew = c.Bind("DayInfo", "DayShowCrew", true, "Show the CREW section (who is alive, who died and how) in the full view.");
            DayShowUsual = c.Bind("DayInfo", "DayShowUsual", true, "Show the moon's usual weather odds beside today's.");
            DayShowScrapMult = c.Bind("DayInfo", "DayShowScrapMult", true, "Show the weather's scrap bonus.");
            DayShowFlavour = c.Bind("DayInfo", "DayShowFlavour", true, "Show each event's flavour text.");
            DayScale = c.Bind("DayInfo", "DayScale", 1f, "Day Info panel size, relative to a 1080-pixel-high screen.");
            DayCorner = c.Bind("DayInfo", "DayCorner", Corner.TopRight, "Which corner of the screen the Day Info panel sits in.");
        }
    }
}
