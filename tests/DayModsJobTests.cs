/*
 * Drives scripted host and client runs and checks the GUI text and recorded "day" data for
 * interiors, events, time dilation, autopilot range and death causes. Each test first runs with
 * the mods present, then repeats the script with bare: true, where the mod-specific lines must be
 * missing or reduced to plain values. Guis() appears to return one string per gui command in the
 * script, so g[0], g[1] and so on follow the order of those commands.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PerfWatcher.DayInfo;

namespace PerfWatcher.Tests
{
    /// <summary>Day Info jobs that read LethalLevelLoader, BrutalCompanyMinus, TimeDilation, MoonRotation and Coroner.</summary>
    public class DayModsJobTests
    {

        [Fact]
        public void InteriorOddsInOrbitAndThePickedInteriorOnTheMoon()
        {
            const string script = "frames 125 5\nkey P\nkey I\nframes 3\ngui\nmoon Rend\nframes 2\ngui\nlever\nframes 100 10\ngui\nkey Shift+I\nframes 3\ngui\n";
            var g = HostRun.Run(script).Guis();
            Assert.Contains("| Interiors: Facility 91% · Mineshaft 9%", g[0]);
            Assert.Contains("| <b>REND</b> · 550 credits · risk A", g[1]);
            Assert.Contains("| Interiors: Haunted Mansion 87% · Facility 13%", g[1]);
            // The picked interior is random between the two candidates, so the regex accepts
            // either name together with its matching odds.
            var m = Regex.Match(g[2], @"\| Interior: (Haunted Mansion \(87|Facility \(13)% here\) · Roomy \(1\.8 of usual\)");
            Assert.True(m.Success, g[2]);
            // Splitting "Haunted Mansion (87" on " (" gives the name "Haunted Mansion" and the
            // percentage "87", which the next two asserts reuse.
            string name = m.Groups[1].Value.Split(" (")[0], pct = m.Groups[1].Value.Split(" (")[1];
            Assert.Contains("| <color=#9A9A9A>85 Rend · " + name + " x1.8 · ", g[2]);
            Assert.Contains("| " + name + " — " + pct + "% on Rend · Roomy (1.8 of usual)", g[3]);
            Assert.Contains("| <color=#9a9a9a>Could have been: Haunted Mansion 87% · Facility 13%</color>", g[3]);

            var bare = HostRun.Run(script, bare: true).Guis();
            Assert.Contains("| <b>REND</b> · risk A", bare[1]);
            Assert.DoesNotContain("Interiors:", bare[1]);
            // Without the interior mod, only the generic flow name pattern Level<digit>Flow is
            // expected in place of a real interior name.
            Assert.Matches(@"\| <color=#9A9A9A>85 Rend · Level\dFlow x1\.8 · ", bare[2]);
            Assert.DoesNotContain("% here", bare[2]);
            Assert.DoesNotContain("Could have been", bare[3]);
        }

        [Fact]
        public void SizeWordsComeFromSizeScalingUntilItFailsToLoad()
        {
            Assert.Equal("Sprawling (2.5 of usual)", DayInterior.SizeWords(2.5f));
            // NoteSizeError changes static state, so every SizeWords call after it uses the plain
            // scale words, for example 2.5 gives "Large (2.5x)". The call order inside this test
            // therefore matters.
            DayFallback.NoteSizeError(new FileNotFoundException("SizeScaling"));
            Assert.Equal("Large (2.5x)", DayInterior.SizeWords(2.5f));
            Assert.Equal("Small (1.0x)", DayInterior.SizeWords(1f));
        }

        /// <summary>
        /// Setting the minimum and maximum both to 7 fixes the event count at seven, and Fireflies
        /// and BigBonus are forced so the asserts can look for them by name.
        /// </summary>
        const string Seven = "set BrutalCompanyMinus.Minus.EventManager.MinEvents 7\nset BrutalCompanyMinus.Minus.EventManager.MaxEvents 7\n"
            + "set BrutalCompanyMinus.Minus.EventManager.Forced Fireflies|BigBonus\n";

        [Fact]
        public void EventsGroupedByTypeOnHostAndClientAndInTheDayLine()
        {
            var host = HostRun.Run("frames 125 5\n" + Seven + "key P\nmoon Vow\nlever\nframes 80 5\nkey I\nframes 3\ngui\nkey Shift+I\nframes 3\ngui\nframes 90 100\nkey P\nframes 2\n");
            var g = host.Guis();
            var shortView = g[0].Split("| Events:")[1];
            // The short view lists five coloured event lines before "+2 more", which adds up to
            // the seven events that were forced.
            Assert.Equal(5, Regex.Matches(shortView.Split("+2 more")[0], @"\|   <color=#[0-9A-F]{6}>").Count);
            Assert.Contains("|   +2 more (Shift+I)", shortView);
            foreach (var part in new[] {
                "| <color=#9a9a9a>neutral</color>",
                "|   <color=#FFFFFF>Fireflies</color>\n> |     <color=#9a9a9a>\"Little lights drift over the fields.\"</color>",
                "| <color=#9a9a9a>very good</color>",
                "|   <color=#00FF00>Big Bonus</color> — The Company sends you a big credit bonus\n> |     <color=#9a9a9a>\"A big payout lands in your account.\"</color>" })
                Assert.Contains(part, g[1]);
            // Exactly one "day" record must be written, and its events array holds all seven event
            // names rather than the five shown in the short view.
            var day = Assert.Single(host.Of("day"));
            var names = day.GetProperty("events").EnumerateArray().Select(e => e.GetString()).ToList();
            Assert.Equal(7, names.Count);
            Assert.Contains("Fireflies", names);
            Assert.Contains("BigBonus", names);

            // The client should list the host's events itself; "Waiting for host" must not appear
            // once the day has started.
            var client = HostRun.Run("frames 125 5\n" + Seven + "client 40\nlever\nframes 80 5\nkey I\nframes 3\nkey Shift+I\nframes 3\ngui\n").Guis();
            Assert.Contains("|   <color=#00FF00>Big Bonus</color> — The Company sends you a big credit bonus", client[0]);
            Assert.Contains("|   <color=#FFFFFF>Fireflies</color>", client[0]);
            Assert.DoesNotContain("Waiting for host", client[0]);
        }

        [Fact]
        public void DilationRotationTimeFactorAndCoronerLinesShowOnlyWithTheirMods()
        {
            const string script = "frames 125 5\nset TimeDilation.DilationState.Chance 1\nset BrutalCompanyMinus.Minus.Manager.inverseTimeSpeedMultiplier 0.8\n"
                + "key I\nframes 3\ngui\nlever\nframes 80 5\nkey Shift+I\nframes 3\ngui\ndie Blast\nframes 70 20\ngui\n";
            var g = HostRun.Run(script).Guis();
            // The number of moons in range is not fixed between runs, so only a count from 1 to 3
            // out of 4 is checked.
            Assert.Matches(@"\| Also: [1-3] of 4 moons in autopilot range today", g[0]);
            // The inverse multiplier of 0.8 is expected to show as 1 / 0.8 = 1.25x, and the day is
            // allowed to be either longer or shorter.
            Assert.Matches(@"\| (Long day: about \d+% longer|Short day: about \d+% shorter) \(time dilation\); the clock runs 1\.25x as fast here\n> \|   <color=#9a9a9a>[^<]+</color>", g[1]);
            // The raw cause "Blast" should be turned into one of two descriptive phrases, while
            // the bare run below shows "Blast" unchanged.
            Assert.Matches(@"\|   <color=#9a9a9a>Player \((Blown to pieces|Caught in an explosion) in the ship\)</color>", g[2]);

            var bare = HostRun.Run(script, bare: true).Guis();
            Assert.DoesNotContain("autopilot", bare[0]);
            Assert.DoesNotContain("time dilation", bare[1]);
            Assert.DoesNotContain("clock runs", bare[1]);
            Assert.Contains("|   <color=#9a9a9a>Player (Blast)</color>", bare[2]);
        }
    }
}
