/*
 * Runs the host example with scripts that fill in other mods' state through `set` commands. It
 * then checks what the overlay, the Day Info panel and the session log show for that state, and
 * that config switches or a bare run hide it. Each test builds a script string and passes it, with
 * optional config text, to HostRun.Run. It then reads the gui dumps in order through Guis() and
 * the logged lines of one type through Of. InOrder is the shared helper that checks panel sections
 * appear in a given sequence.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace PerfWatcher.Tests
{
    /// <summary>The jobs that read other mods: rebindable keys, the Mimic+ link and the extra Day Info lines.</summary>
    public class LinkJobTests
    {

        [Fact]
        public void WithInputUtilsTheKeysAreItsActions()
        {
            // The config key is not used once the actions exist: F9 does nothing, the action's P does it all.
            var r = HostRun.Run("frames 3\nkey F9\nframes 3\nkey P\nframes 130 5\ngui\nkey Shift+P\nframes 2\ngui\nkey Ctrl+P\nframes 2\n"
                + "key I\nframes 3\ngui\nkey Shift+I\nframes 3\ngui\nkey P\nframes 2\n", "[Keys]\nToggleKey = F9\n");
            Assert.Contains("PerfWatcher 1.5.1 loaded. Press the PerfWatcher key (default P, see controls menu) to start monitoring.", r.Output);
            Assert.Single(Regex.Matches(r.Output, "PerfWatcher on, logging to"));
            // The start message must come after the echoed P press, which proves that the earlier
            // F9 press did not start the session.
            Assert.True(r.Output.IndexOf("PerfWatcher on, logging to") > r.Output.IndexOf("> key P next frame"));
            var g = r.Guis();
            Assert.Contains("1/5 Summary", g[0]);
            Assert.Contains("2/5 Mods", g[1]);
            Assert.Contains("Snapshot written to perf-", g[2]);
            Assert.Contains("| Forecast: ", g[2]);
            Assert.Contains("<b>WEATHER</b> (forecast)", g[3]);
            // One Ctrl+P gives exactly one snapshot line. The final P closes the session, so
            // session_end is the last line of the file.
            Assert.Single(r.Of("snapshot"));
            Assert.Equal("session_end", r.Lines()[^1].GetProperty("t").GetString());
        }

        /// <summary>
        /// Each part is searched for from the end of the previous match, so a part that occurs only
        /// earlier counts as missing. Example: parts "A", "B" in "BA" finds A at 1 and moves the
        /// start to 2, so the search for B returns -1 and the assert fails.
        /// </summary>
        static void InOrder(string text, params string[] parts)
        {
            int at = 0;
            foreach (var p in parts)
            {
                int i = text.IndexOf(p, at);
                Assert.True(i >= 0, "\"" + p + "\" not found in order in:\n" + text);
                at = i + p.Length;
            }
        }

        /// <summary>
        /// Sets the MimicPlus.RadioState lines before the session starts. CurrentJob then runs a
        /// job over 40 frames, a 120 ms stall and 40 more frames, and setting it to null ends the
        /// job. FullLines is split on '|' into the grey lines of the full view. The three dumps are
        /// the overlay, the short Day Info and the full Day Info.
        /// </summary>
        const string MimicScript = "frames 125 5\n"
            + "set MimicPlus.RadioState.ShortLine Radio: 2 mimics nearby\n"
            + "set MimicPlus.RadioState.FullLines Heard Bob at the door|Copied Alice once\n"
            + "set MimicPlus.RadioState.ActivityLine Mimic+ cloning a voice\n"
            + "key P\nframes 30 10\nset MimicPlus.RadioState.CurrentJob voice-clone\nframes 40 10\nstall 120\nframes 1\nframes 40 10\n"
            + "set MimicPlus.RadioState.CurrentJob null\nframes 130 10\ngui\nkey I\nframes 3\ngui\nkey Shift+I\nframes 3\ngui\nkey P\nframes 2\n";

        [Fact]
        public void MimicPlusShowsOnPanelOverlayAndLogUnlessTurnedOff()
        {
            var on = HostRun.Run(MimicScript);
            var g = on.Guis();
            Assert.Contains("| Mimic+ cloning a voice", g[0]);
            Assert.Contains("| Radio: 2 mimics nearby", g[1]);
            Assert.Contains("<b>MIMIC+</b>\n> | Radio: 2 mimics nearby\n> |   <color=#9a9a9a>Heard Bob at the door</color>\n> |   <color=#9a9a9a>Copied Alice once</color>", g[2]);
            var jobs = on.Of("mimicplus");
            Assert.Equal(new[] { "job start", "job end" }, jobs.Select(j => j.GetProperty("ev").GetString()));
            Assert.All(jobs, j => Assert.Equal("voice-clone", j.GetProperty("job").GetString()));
            var end = jobs[1];
            // The job spans about 81 frames (40, the stalled one, then 40), which is above the 50
            // checked. Its worst frame is the 120 ms stall.
            Assert.True(end.GetProperty("frames").GetInt32() > 50);
            Assert.True(end.GetProperty("max").GetDouble() >= 120);
            foreach (var m in new[] { "dur", "avgMs", "p99", "fps" }) Assert.True(end.TryGetProperty(m, out _), m);
            // The stall happened while the job ran, so its stutter line carries the job name as
            // well.
            Assert.Contains(on.Of("stutter"), st => st.TryGetProperty("mimicplus", out var m) && m.GetString() == "voice-clone");

            // DayShowMimic = false removes every Mimic+ line from all dumps and stops the job
            // lines. The 120 ms stall is still logged, but as a plain stutter with no job
            // attached.
            var off = HostRun.Run(MimicScript, "[DayInfo]\nDayShowMimic = false\n");
            var shown = string.Concat(off.Guis());
            Assert.Contains("<b>CREW</b>", shown);
            foreach (var l in new[] { "Mimic+ cloning", "Radio: 2 mimics", "MIMIC+", "Heard Bob" }) Assert.DoesNotContain(l, shown);
            Assert.Empty(off.Of("mimicplus"));
            Assert.Contains(off.Of("stutter"), st => st.GetProperty("ms").GetDouble() >= 120);
            Assert.DoesNotContain(off.Of("stutter"), st => st.TryGetProperty("mimicplus", out _));
        }

        // Day Info in orbit (short and full), then on the moon (full and short) with every mod's state filled in.
        const string ExtrasScript = "frames 125 5\n"
            + "set SignalInterference.InterferenceState.OrbitLine Signal: 30% interference chance\n"
            + "set MoonHistory.HistoryApi.ShortLine History: 3 visits, 1 death\n"
            + "key I\nframes 3\ngui\nkey Shift+I\nframes 3\ngui\nlever\nframes 300 5\n"
            + "set SignalInterference.InterferenceState.ShortLine Signal: heavy interference\n"
            + "set SizeScaling.ScalingState.Valid true\nset SizeScaling.ScalingState.LevelId 0\nset SizeScaling.ScalingState.Size 1.5\n"
            + "set SizeScaling.ScalingState.RefSize 1\nset SizeScaling.ScalingState.ScrapCount 1.25\nset SizeScaling.ScalingState.Serial 1\n"
            + "set LeMatrix.MatrixState.Rolled true\nset LeMatrix.MatrixState.Active 2\nset LeMatrix.MatrixState.Pending 1\n"
            + "set LeMatrix.MatrixState.LastResult swapped the interior\n"
            + "set MoonHistory.HistoryApi.FullLines EXPERIMENTATION RECORD|best haul 420\n"
            + "frames 60 10\ngui\nkey Shift+I\nframes 3\ngui\n";

        /// <summary>
        /// Text from every extra mod line, in either view. The hide checks require that none of
        /// these appears in any dump.
        /// </summary>
        static readonly string[] ExtraLines = { "Signal: 30% interference chance", "Signal: heavy interference", "Size scaling: ",
            "LeMatrix: ", "History: 3 visits", "EXPERIMENTATION RECORD" };

        [Fact]
        public void ExtraModLinesShowWithTheirModsAndHideWhenOffOrAbsent()
        {
            var g = HostRun.Run(ExtrasScript).Guis();
            // In the short view the signal line sits directly under the forecast line. In orbit it
            // is the OrbitLine that shows, and after landing it is the ShortLine (g[3], under
            // Weather).
            Assert.Matches(@"\| Forecast: [^\n]*\n> \| Signal: 30% interference chance\n", g[0]);
            InOrder(g[1], "<b>WEATHER</b>", "| Signal: 30% interference chance", "<b>INTERIOR</b>");
            // The full moon view places the extra lines between INTERIOR and CREW. Size 1.5
            // against a reference of 1 prints with two decimals, and the LeMatrix line joins
            // Active, Pending and LastResult.
            InOrder(g[2], "<b>WEATHER</b>", "| Signal: heavy interference", "<b>INTERIOR</b>", "| Size scaling: 1.50 vs 1.00 | scrap x1.25",
                "| LeMatrix: 2 changed, 1 pending | last: swapped the interior", "| <b>EXPERIMENTATION RECORD</b>\n> | best haul 420", "<b>CREW</b>");
            Assert.Matches(@"\| Weather: [^\n]*\n> \| Signal: heavy interference\n", g[3]);
            // The history ShortLine shows in both short views, in orbit and after landing.
            Assert.All(new[] { g[0], g[3] }, v => Assert.Contains("| History: 3 visits, 1 death", v));

            // Turning off every Show switch, and running without those mods, must both keep the
            // base panel (INTERIOR still shows) while dropping all the extra lines.
            var off = HostRun.Run(ExtrasScript, "[DayInfo]\nShowMoonHistory = false\nShowSizeScaling = false\nShowSignalInterference = false\nShowLeMatrix = false\n");
            var bare = HostRun.Run(ExtrasScript, bare: true);
            foreach (var r in new[] { off, bare })
            {
                var shown = string.Concat(r.Guis());
                Assert.Contains("<b>INTERIOR</b>", shown);
                foreach (var l in ExtraLines) Assert.DoesNotContain(l, shown);
            }
        }
    }
}
