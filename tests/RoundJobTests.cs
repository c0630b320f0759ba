/*
 * Plays rounds from the host example and checks what the round tracking logs and shows. This
 * covers the context events of a day in order, level generation timing, episodes such as landing,
 * join and takeoff, the Day Info panel, the day line, scene counts and editable Day Info tables.
 * RoundFixture runs one long script once, and xUnit shares it with every test through
 * IClassFixture. Those tests therefore only read it and pick its gui dumps by index. Tests that
 * need other input start their own HostRun.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PerfWatcher.Tests
{
    /// <summary>One whole round played from the host with the plug-in alone, read by several jobs' tests.</summary>
    public sealed class RoundFixture
    {
        public readonly HostRun Run = HostRun.Run(
            "key P\nframes 30 10\nquality 2\nmoon Vow\nframes 5 10\nlever\nframes 40 10\ngui\nframes 250 10\ngui\n" +
            "key Shift+I\nframes 2 10\ngui\nkey I\nframes 2 10\nkey Shift+I\nframes 2 10\ninside\nframes 5 10\noutside\nframes 5 10\n" +
            "join Alice 80\nframes 110 10\ngui\nleave Alice\nframes 5 10\nspawn shipscrap 2 40\ndie\nframes 850 10\ngui\n" +
            "takeoff\nframes 600 10\ngui\nlever\nframes 200 10\ntakeoff\nframes 100 10\nkey P\nframes 2\n", bare: true);
    }

    public class RoundJobTests : IClassFixture<RoundFixture>
    {
        readonly RoundFixture _f;
        public RoundJobTests(RoundFixture f) { _f = f; }

        [Fact]
        public void RoundEventsAreLoggedOnceInOrder()
        {
            // Events reduces the log to its round event names. settings must appear exactly once
            // anywhere. The first day is cut at the first scene_unloaded, so the second landing
            // does not enter the comparison.
            var ev = HostRun.Events(_f.Run.Lines());
            Assert.Single(ev, e => e == "settings");
            var firstDay = ev.Where(e => e != "settings").TakeWhile(e => e != "scene_unloaded").Append("scene_unloaded");
            Assert.Equal(new[] { "moon", "lever", "scene_loaded", "gen_start", "leave_orbit", "gen_end", "landed", "enter_facility",
                "exit_facility", "player_join", "player_leave", "local_death", "takeoff", "orbit", "scene_unloaded" }, firstDay);
            // The join's context line counts both the host and the joined player.
            var join = _f.Run.Of("context").First(l => l.GetProperty("ev").GetString() == "player_join");
            Assert.Equal(2, join.GetProperty("players").GetInt32());
        }

        /// <summary>
        /// The session is started only after landing, so it has seen none of the round's changes.
        /// It must log no round events and no episodes.
        /// </summary>
        [Fact]
        public void StartingMidRoundReportsNoRoundChange()
        {
            var r = HostRun.Run("moon Vow\nlever\nframes 200 10\nkey P\nframes 150 10\nkey P\nframes 2\n", bare: true);
            Assert.Empty(HostRun.Events(r.Lines()));
            Assert.Empty(r.Of("episode"));
        }

        [Fact]
        public void GenerationIsTimedAndTheContextLineReadsTheRound()
        {
            // The generation start line reads the flow and size from the round; dump 1 shows them
            // again as "Level3Flow x1.2".
            var start = _f.Run.Of("context").First(l => l.GetProperty("ev").GetString() == "gen_start");
            Assert.Equal("Level3Flow", start.GetProperty("flow").GetString());
            Assert.Equal(1.2, start.GetProperty("size").GetDouble(), 3);
            var end = _f.Run.Of("context").First(l => l.GetProperty("ev").GetString() == "gen_end");
            Assert.Equal("Complete", end.GetProperty("status").GetString());
            Assert.True(end.GetProperty("ms").GetDouble() > 0);
            foreach (var m in new[] { "flow", "name", "long", "worst" }) Assert.True(end.TryGetProperty(m, out _), m);
            // Dump 1 comes before the join and shows one player. Dump 3 comes after it and shows
            // two.
            Assert.Contains("56 Vow · Level3Flow x1.2 · Clear · landed · ship · 06:0", _f.Run.Guis()[1]);
            Assert.Contains("· 1 player · host", _f.Run.Guis()[1]);
            Assert.Contains("· 2 players · host", _f.Run.Guis()[3]);
        }

        [Fact]
        public void LandingTakeoffAndJoinAreEpisodes()
        {
            var eps = _f.Run.Of("episode");
            // Both landings and both takeoffs are logged, and the join between them is an episode
            // of its own.
            Assert.Equal(new[] { "landing", "player_join", "takeoff", "landing", "takeoff" }, eps.Select(e => e.GetProperty("name").GetString()));
            var landing = eps[0];
            foreach (var m in new[] { "frames", "long", "frozenMs", "worst" }) Assert.True(landing.TryGetProperty(m, out _), m);
            Assert.Equal("Complete", landing.GetProperty("gen").GetProperty("status").GetString());
            // The join episode lasts about eight seconds and the first takeoff five to six and a
            // half. The ranges leave room for frame timing.
            Assert.InRange(eps[1].GetProperty("dur").GetDouble(), 7.9, 8.6);
            Assert.InRange(eps[2].GetProperty("dur").GetDouble(), 5.0, 6.5);
            Assert.Contains("Landing in progress: ", _f.Run.Guis()[0]);
            Assert.Contains("Last: landing ", _f.Run.Guis()[1]);
        }

        [Fact]
        public void DayInfoPanelShowsTheMoonWeatherInteriorAndCrew()
        {
            Assert.DoesNotContain("VOW", _f.Run.Guis()[2]);        // Shift+I does nothing while the panel is closed
            var moon = _f.Run.Guis()[3];
            Assert.Contains("<b>VOW</b> · risk C", moon);
            Assert.Contains("Day 1 of 3 · 0 / 130", moon);
            Assert.Matches(@"6:\d\d AM · the ship leaves at midnight", moon);
            Assert.Contains("<b>WEATHER</b>\n> | Clear", moon);
            Assert.Contains("<b>INTERIOR</b>\n> | Mineshaft\n> |   <color=#9a9a9a>The standard mine: rock tunnels and caves, reached by an elevator", moon);
            Assert.Contains("<b>CREW</b>\n> | Alive 2 · dead 0", moon);
            // After the death no one is alive and the dead player is listed. The two ship scrap
            // items of 40 give 80, which is counted against the 130 quota.
            var dead = _f.Run.Guis()[4];
            Assert.Contains("Alive 0 · dead 1\n> |   <color=#9a9a9a>Player (Unknown)</color>", dead);
            Assert.Contains("Scrap in the ship: 80 of 130 still needed for quota", dead);
            // After takeoff the day counter reads 2 and the weather is labelled as a forecast.
            var orbit = _f.Run.Guis()[5];
            Assert.Contains("<b>VOW</b> · risk C", orbit);
            Assert.Contains("Day 2 of 3", orbit);
            Assert.Contains("<b>WEATHER</b> (forecast)", orbit);
        }

        [Fact]
        public void DayIsLoggedEightSecondsAfterLandingOnly()
        {
            // There is only one day line even though the round lands twice. Its timestamp falls
            // 7.9 to 9 seconds after the first landed event.
            var day = Assert.Single(_f.Run.Of("day"));
            Assert.Equal("Vow", day.GetProperty("moon").GetString());
            var landed = _f.Run.Of("context").First(l => l.GetProperty("ev").GetString() == "landed").GetProperty("ts").GetDouble();
            Assert.InRange(day.GetProperty("ts").GetDouble() - landed, 7.9, 9);
        }

        [Fact]
        public void SceneCountsShowOnTheScenePageAndOnlyChangesGoToTheNextSum()
        {
            // Three Shift+P presses reach page 4, the Scene page, before landing, and the spawns
            // set the counts it shows. The later spawn of two lights changes the light count, so a
            // following sum carries li again.
            var r = HostRun.Run("key P\nframes 5 10\nkey Shift+P\nframes 2\nkey Shift+P\nframes 2\nkey Shift+P\nframes 2\n" +
                "moon Vow\nlever\nframes 150 10\nspawn enemy 2 Bracken\nspawn enemy 1 Thumper\nspawn scrap 3 50\nspawn light 3\nspawn shadowlight 1\n" +
                "spawn rigidbody 2\nspawn audio 2\nspawn particles 1\nspawn camera 1\nframes 250 10\ngui\nspawn light 2\nframes 450 10\nkey Ctrl+P\nframes 2\n",
                "[Log]\nSummaryIntervalSeconds = 2\n", bare: true);
            // Splitting on the echoed gui command makes element 1 the Scene page dump.
            var page = r.Output.Split("> gui ")[1];
            // The pattern accepts the enemy types in either order.
            Assert.Matches("Enemies 3: (Bracken 2, Thumper 1|Thumper 1, Bracken 2)", page);
            Assert.Matches(@"Grabbables \d+    scrap \d+", page);
            Assert.Matches(@"Rigidbodies \d+    awake \d+", page);
            Assert.Matches(@"Lights \d+    shadow-casting 1", page);
            Assert.Matches(@"Audio playing 2    Particles playing 1    Cameras 2", page);
            var sums = r.Of("sum").Select(s => s.GetProperty("sc")).ToList();
            // The first sum has every count. Later sums leave out the counts that did not change.
            foreach (var k in new[] { "en", "no", "gr", "scr", "rb", "rbA", "li", "liS", "au", "ps", "cam" }) Assert.True(sums[0].TryGetProperty(k, out _), k);
            Assert.Contains(sums, s => s.TryGetProperty("enT", out var t) && t.GetString().Contains("Thumper 1"));
            Assert.Contains(sums, s => s.TryGetProperty("li", out var li) && li.GetInt32() == 6);
            // Counts that stayed the same since the sum before are left out.
            Assert.False(sums[^1].TryGetProperty("au", out _) || sums[^1].TryGetProperty("en", out _) || sums[^1].TryGetProperty("cam", out _), sums[^1].ToString());
            // The snapshot keeps the full counts: 2 of one enemy type and 1 of the other make 3.
            Assert.Equal(3, r.Of("snapshot")[0].GetProperty("sc").GetProperty("en").GetInt32());
        }

        [Fact]
        public void EditedDayInfoTablesReplaceTheBuiltInOnesAtTheNextStart()
        {
            // The first run writes the default tables into the plugins folder. The next runs reuse
            // that root, so they load the edited file when they start.
            var first = HostRun.Run("frames 2\n", bare: true);
            var file = Path.Combine(first.Root, "BepInEx", "plugins", "DayInfo-interiors.txt");
            string land = "moon Vow\nlever\nframes 120 10\nkey I\nframes 2\nkey Shift+I\nframes 2\ngui\n";
            File.WriteAllText(file, "# mine\nMineshaft = Tunnels we wrote ourselves\n");
            var edited = HostRun.Run(land, bare: true, root: first.Root);
            Assert.Contains("| Mineshaft\n> |   <color=#9a9a9a>Tunnels we wrote ourselves</color>", edited.Output);
            // An entry with nothing after '=' gives an empty description line instead of the
            // built-in text.
            File.WriteAllText(file, "Mineshaft =\n");
            var hidden = HostRun.Run(land, bare: true, root: first.Root);
            Assert.Contains("| Mineshaft\n> | \n", hidden.Output);
        }

        [Fact]
        public void DayPanelSaysNotInAGameWithoutARound()
        {
            // Runs in process with no round. Toggle opens the panel, Update fills the private
            // _text, and the test reads _text back by reflection.
            var panel = new DayInfo.DayPanel();
            panel.Toggle();
            panel.Update();
            var text = (string)typeof(DayInfo.DayPanel).GetField("_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            Assert.Equal("<b>DAY INFO</b>\nNot in a game", text);
        }
    }
}
