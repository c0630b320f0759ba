/*
 * Runs whole sessions from the host example and checks the foundation jobs. These are the config
 * file and Day Info tables written at load, the session file's start, timing, sum and end lines,
 * and the pruning of old files. They also cover the size cap, per-interval frame lows, overlay
 * pages, snapshots, stutter grouping, engine phases, log spam, keys blocked while typing in chat,
 * and ending on quit. Each test reads back the console output, the gui dumps and the JSON lines of
 * the session file.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PerfWatcher.Tests
{
    /// <summary>The foundation's jobs, each run from the host example as a user would.</summary>
    public class SessionJobTests
    {
        /// <summary>
        /// A one-second summary interval, so that even short runs log sum lines. Tests append
        /// further config text after it.
        /// </summary>
        const string Fast = "[Log]\nSummaryIntervalSeconds = 1\n";

        [Fact]
        public void LoadWritesEverySettingTheTablesAndNamesTheKey()
        {
            // The load message names the configured key rather than the default one.
            var r = HostRun.Run("frames 3\n", "[Keys]\nToggleKey = F9\n", bare: true);
            Assert.Contains("PerfWatcher 1.5.1 loaded. Press F9 to start monitoring.", r.Output);
            var cfg = File.ReadAllText(Path.Combine(r.Root, "BepInEx", "config", "talvotor.perfwatcher.cfg"));
            // For each setting, the regex requires a '## ' description line, then any '# ' lines,
            // directly before the key. This proves that every setting is written with its text.
            foreach (var key in new[] { "ToggleKey", "PageKey", "SnapshotKey", "DayKey", "DayViewKey", "PerModTiming", "Scope", "EnginePhases",
                "ExtraMethods", "StutterThresholdMs", "SummaryIntervalSeconds", "LogSpamLinesPerSecond", "MaxFileSizeMB", "MaxSessionFiles",
                "UpdatesPerSecond", "ShowGraph", "WarnFps", "BadFps", "Scale", "OverlayCorner", "DayShowMimic", "DayShowCrew", "DayShowUsual",
                "DayShowScrapMult", "DayShowFlavour", "DayScale", "DayCorner", "ShowMoonHistory", "ShowSizeScaling", "ShowSignalInterference", "ShowLeMatrix" })
                Assert.Matches(new Regex("## [^\\n]+\\n(# [^\\n]*\\n)*" + key + " = "), cfg);
            Assert.Contains("ToggleKey = F9", cfg);
            var plugins = Path.Combine(r.Root, "BepInEx", "plugins");
            // Each table file must hold at least one entry.
            foreach (var f in new[] { "DayInfo-weathers.txt", "DayInfo-interiors.txt", "DayInfo-events.txt" })
                Assert.Contains(" = ", File.ReadAllText(Path.Combine(plugins, f)));
        }

        [Fact]
        public void ASessionWritesStartTimingSumsAndEndAndPrunesOldFiles()
        {
            // With MaxSessionFiles = 2 and three old files already present, only the newest old
            // file and the new session's file remain after the run.
            var root = HostRun.NewRoot(Fast + "MaxSessionFiles = 2\n");
            var dir = Path.Combine(root, "BepInEx", "PerfWatcher");
            Directory.CreateDirectory(dir);
            foreach (var old in new[] { "perf-20200101-000000.jsonl", "perf-20200102-000000.jsonl", "perf-20200103-000000.jsonl" })
                File.WriteAllText(Path.Combine(dir, old), "{}\n");
            var r = HostRun.Run("frames 5\nkey P\nframes 250 10\nkey P\nframes 3\n", root: root);

            var files = r.SessionFiles().Select(Path.GetFileName).ToArray();
            Assert.Equal(2, files.Length);
            Assert.Equal("perf-20200103-000000.jsonl", files[0]);
            var lines = r.Lines();
            var start = lines[0];
            Assert.Equal("session_start", start.GetProperty("t").GetString());
            foreach (var m in new[] { "pc", "settings", "ctx", "plugins" }) Assert.True(start.TryGetProperty(m, out _), m);
            // Each loaded plug-in is listed as name@version.
            Assert.Contains(start.GetProperty("plugins").EnumerateArray(), p => p.GetString() == "PerfWatcher@1.5.1");
            Assert.Single(r.Of("timing"));
            Assert.True(r.Of("sum").Count >= 1);
            Assert.Equal("session_end", lines[^1].GetProperty("t").GetString());
        }

        [Fact]
        public void PastMaxFileSizeTheLimitLineStopsTheSums()
        {
            // MaxFileSizeMB = 0 puts the cap behind the first lines written. The 150 Ctrl+P
            // presses still yield 150 snapshot lines, while exactly one limit line marks where the
            // sums stop.
            var script = new StringBuilder("key P\nframes 5 5\n");
            for (int i = 0; i < 150; i++) script.Append("key Ctrl+P\nframes 2 5\n");
            script.Append("frames 300 10\n");
            var r = HostRun.Run(script.ToString(), Fast + "MaxFileSizeMB = 0\n", bare: true);
            var types = r.Lines().Select(l => l.GetProperty("t").GetString()).ToList();
            int limit = types.IndexOf("limit");
            Assert.True(limit > 0, string.Join(",", types.Distinct()));
            Assert.Single(types, "limit");
            Assert.Equal(150, types.Count(t => t == "snapshot"));   // the snapshot that crossed the cap is kept
            Assert.DoesNotContain("sum", types.Skip(limit));
            Assert.Equal("session_end", types[^1]);
            // The end line records that the cap was reached.
            Assert.True(r.Lines()[^1].GetProperty("limitHit").GetBoolean());
        }

        [Fact]
        public void EachSummarysLowsComeFromItsOwnInterval()
        {
            // A 1500 ms stall in the first two-second interval must appear as that sum's worst
            // frame.
            var r = HostRun.Run("key P\nframes 50 10\nstall 1500\nframes 1 10\nframes 250 10\n", "[Log]\nSummaryIntervalSeconds = 2\n", bare: true);
            var sums = r.Of("sum");
            Assert.True(sums.Count >= 2);
            Assert.True(sums[0].GetProperty("worst").GetDouble() >= 1500);
            // No low is slower than the interval's own worst frame, so the 1500 ms frame stays in the first sum.
            // Both values are logged to two decimals, so each is taken at the edge of its rounding.
            Assert.All(sums, s => Assert.True(1000 / (s.GetProperty("low01").GetDouble() + 0.005) <= s.GetProperty("worst").GetDouble() + 0.005, s.ToString()));
        }

        [Fact]
        public void OverlayShowsTheSummaryWithGraphAndStepsThroughPages()
        {
            // Five dumps: the page shown at start, then one after each of the four Shift+P
            // presses.
            var r = HostRun.Run("key P\nframes 200 10\ngui\nkey Shift+P\nframes 2\ngui\nkey Shift+P\nframes 2\ngui\nkey Shift+P\nframes 2\ngui\nkey Shift+P\nframes 2\ngui\n");
            var pages = r.Output.Split("> gui ").Skip(1).ToArray();
            Assert.Equal(5, pages.Length);
            var summary = pages[0];
            // The summary page draws its graph as a 240x48 texture and shows the context line of
            // the ship in orbit.
            foreach (var part in new[] { "1/5 Summary", "FPS ", "frame ", " 1% ", " 0.1% ", " worst ", "Stutters >50 ms", "Heap ", " GC ", "Log ", "Mods: ", "41 Experimentation · orbit", "[texture 240x48]" })
                Assert.Contains(part, summary);
            Assert.Contains("2/5 Mods", pages[1]);
            Assert.Contains("3/5 Hotspots", pages[2]);
            Assert.Contains("4/5 Scene", pages[3]);
            Assert.Contains("1/5 Summary", pages[4]);   // Network is skipped outside multiplayer
        }

        [Fact]
        public void SnapshotIsWrittenAndFlashed()
        {
            // The snapshot carries every section, and the flash names the session file as
            // perf-date-time.jsonl.
            var r = HostRun.Run("key P\nframes 120 10\nkey Ctrl+P\nframes 2\ngui\n", bare: true);
            var snap = Assert.Single(r.Of("snapshot"));
            foreach (var m in new[] { "fps", "low1Ms", "owners", "sc", "render", "net", "settings", "ctx", "recentStutters" })
                Assert.True(snap.TryGetProperty(m, out _), m);
            Assert.Matches("Snapshot written to perf-\\d{8}-\\d{6}\\.jsonl", r.Output);
        }

        [Fact]
        public void LongFramesAreGroupedIntoOneStutter()
        {
            // Two stalls of 120 and 150 ms, five frames apart, form one stutter. n is 2, ms is the
            // worse frame, and spanMs covers both long frames and those between them.
            var r = HostRun.Run("key P\nframes 60 10\nstall 120\nframes 1\nframes 5 10\nstall 150\nframes 1\nframes 150 10\ngui\n", bare: true);
            var st = Assert.Single(r.Of("stutter"));
            Assert.Equal(2, st.GetProperty("n").GetInt32());
            Assert.True(st.GetProperty("ms").GetDouble() >= 150);
            Assert.True(st.GetProperty("spanMs").GetDouble() > 150);
            Assert.Contains("Recent stutters", r.Output);
            // The overlay lists the stutter with its time of day, its worst ms and its count.
            Assert.Matches(@"\d\d:\d\d:\d\d  1\d\d ms x2", r.Output);
        }

        [Fact]
        public void EnginePhasesNameTheLoopStepsOnlyWhenOn()
        {
            // The script takes a snapshot, then two Shift+P presses move to page 3, where the
            // engine step table is drawn.
            string script = "key P\nframes 150 10\nkey Ctrl+P\nframes 2\ngui\nkey Shift+P\nframes 1\nkey Shift+P\nframes 2\ngui\n";
            var on = HostRun.Run(script, Fast, bare: true);
            Assert.Matches("Frame  Wait ", on.Output);
            Assert.Contains("Engine steps (ms per frame, last second)", on.Output);
            // Long step names are cut and end in ~ on the page, but are kept whole in the
            // snapshot's phase array.
            Assert.Contains("TimeUpdate.WaitForLastPresentationAndUpdateT~", on.Output);
            Assert.True(on.Of("sum").Any(s => s.GetProperty("frame").TryGetProperty("Wait", out _)));
            Assert.Contains(on.Of("snapshot")[0].GetProperty("phase").EnumerateArray(), p => p[0].GetString() == "TimeUpdate.WaitForLastPresentationAndUpdateTime");
            Assert.Contains("Update.ScriptRunBehaviourUpdate", on.Of("session_end")[0].GetProperty("phase").ToString());

            // With EnginePhases = false the page shows no frame breakdown, only a note, and no log
            // line has a frame or phase field.
            var off = HostRun.Run(script, Fast + "[Timing]\nEnginePhases = false\n", bare: true);
            Assert.DoesNotContain("Frame  ", off.Output);
            Assert.Contains("Engine phases off", off.Output);
            Assert.DoesNotContain(off.Lines(), l => l.TryGetProperty("frame", out _) || l.TryGetProperty("phase", out _));
        }

        [Fact]
        public void LogLinesAreCountedAndSpamIsReported()
        {
            var script = new StringBuilder("key P\nframes 5 10\n");
            // Five bursts of 40 lines from one source, against a limit of 20 lines a second. Only
            // one log_spam line is expected, carrying the source and a sample line.
            for (int i = 0; i < 5; i++) script.Append("log Spammer 40 hello spam\nframes 100 10\n");
            script.Append("gui\n");
            var r = HostRun.Run(script.ToString(), "[Log]\nLogSpamLinesPerSecond = 20\n", bare: true);
            var spam = Assert.Single(r.Of("log_spam"));
            Assert.Equal("Spammer", spam.GetProperty("src").GetString());
            Assert.Contains("hello spam", spam.GetProperty("sample").GetString());
            Assert.Matches(@"Log <color=#[0-9A-F]+>\d+</color> lines/s  top: Spammer \d+/s", r.Output);
        }

        [Fact]
        public void KeysDoNothingWhileTypingInChat()
        {
            // The P pressed while chat is open is ignored, so the single start message comes after
            // chat off.
            var r = HostRun.Run("chat on\nkey P\nframes 5\nchat off\nkey P\nframes 5\n", bare: true);
            Assert.Equal(1, Regex.Matches(r.Output, "PerfWatcher on, logging to").Count);
            int on = r.Output.IndexOf("PerfWatcher on, logging to");
            Assert.True(on > r.Output.IndexOf("chat off"));
        }

        [Fact]
        public void QuittingWithASessionOnEndsIt()
        {
            // Quitting with a session running closes it: the exit code is 0, the end line is last,
            // and the off message names the written file.
            var r = HostRun.Run("key P\nframes 60 10\nquit\n", bare: true);
            Assert.Equal(0, r.ExitCode);
            Assert.Equal("session_end", r.Lines()[^1].GetProperty("t").GetString());
            Assert.Contains("PerfWatcher off, wrote BepInEx/PerfWatcher/perf-", r.Output);
        }
    }
}
