using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PerfWatcher.Tests
{
    /// <summary>Weather odds on the Day Info panel, from the host's own weather pass and from a client's replay.
    /// The days' weathers come from the game's fixed seeds, so each script meets the same ones.</summary>
    public class WeatherJobTests
    {
        // One day spent at the Company: lever, landed, takeoff, the next day's weathers are set in orbit.
        const string Day = "moon Gordion\nlever\nframes 40 5\ntakeoff\nframes 30 5\n";
        // Past the plug-in's hook install, then the panel opened in its full view and closed again.
        const string Start = "frames 130 5\nkey I\nframes 1\nkey Shift+I\nframes 1\nkey I\nframes 1\n";


        [Fact]
        public void TheHostsWeatherPassGivesTodaysOddsAndTheirContext()
        {
            var r = HostRun.Run(Start + Day
                + "moon Vow\nkey I\nframes 1\ngui\nframes 3\ngui\n"
                + "set MoonsListTidy.Plugin.Pending true\nframes 2 600\ngui\nset MoonsListTidy.Plugin.Pending false\n"
                + Day + "moon Vow\nframes 3\ngui\n"
                + "set WeatherTweaks.UncertainWeather.Enabled true\n" + Day
                + "moon Assurance\nframes 3\ngui\nset WeatherTweaks.UncertainWeather.Enabled false\n"
                + "lever\nframes 80 5\ngui\ntime 0.5\nframes 3\ngui\ntakeoff\nframes 30 5\ngui\n");
            var g = r.Guis();
            Assert.Equal(8, g.Length);
            // Day 2 on Vow: today's chance against yesterday's weather; the usual share once worked out.
            Assert.Matches(@"<b>VOW</b>[\s\S]*Flooded</color> — \d+% today \(yesterday was Clear\) · usual: working it out", g[0]);
            Assert.Matches(@"Flooded</color> — \d+% today \(yesterday was Clear\) · about \d+% of days here", g[1]);
            Assert.Matches(@"Clear here: \d+% today · about \d+% usual", g[1]);
            Assert.Matches(@"Today's odds: Clear \d+% · Stormy \d+% · Foggy \d+% · Flooded \d+% · Stormy \+ Flooded \d+%", g[1]);
            Assert.Contains("Forecast pending: new weather arrives after the day report", g[2]);
            // Day 3: a combined weather, its parts and its scrap bonus.
            Assert.Matches(@"Stormy \+ Flooded</color> — \d+% today \(yesterday was Flooded\)", g[3]);
            Assert.Contains("Weather bonus: more scrap, worth more", g[3]);
            Assert.Contains("Stormy: Lightning strikes metal", g[3]);
            Assert.Contains(" — the forecast is uncertain today", g[4]);
            // Deadline day on Assurance: it lands as fog and turns to rain in the afternoon.
            Assert.Matches(@"<b>WEATHER</b>\n> \| <color=#[0-9A-F]{6}>Foggy</color> — \d+% today \(yesterday was Clear\)", g[5]);
            Assert.Contains("Rainy</color> — changed during the day (started Foggy)", g[6]);
            // The quota was missed: the crew starts over on a first day.
            Assert.Contains("Day 1 of 3", g[7]);
            Assert.Contains(" — first day: vanilla-style weather", g[7]);
        }

        [Fact]
        public void AClientReplaysTheHostsPicksAndTheMoonsListMasksTheFuture()
        {
            var root = HostRun.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "BepInEx", "config"));
            File.WriteAllText(Path.Combine(root, "BepInEx", "config", "MoonsListTidy.cfg"), "[General]\nHideFuture = true\n");
            var r = HostRun.Run("frames 130 5\nclient 40\nkey I\nframes 1\nkey Shift+I\nframes 1\nmoon Experimentation\nframes 3\ngui\n"
                + Day + "moon Experimentation\nframes 3\ngui\n" + Day + Day + "moon Assurance\nframes 3\ngui\n", root: root);
            var g = r.Guis();
            Assert.Contains(" — first day: vanilla-style weather", g[0]);   // the lobby's weathers on joining
            Assert.Matches(@"Stormy</color> — \d+% today \(yesterday was Clear\) · about \d+% of days here", g[1]);
            Assert.Matches(@"Today's odds: Clear \d+% · Foggy \d+%", g[1]);
            // Assurance's fog that turns to rain shows only as fog, and counts with plain fog.
            Assert.Matches(@"<b>WEATHER</b> \(forecast\)\n> \| <color=#[0-9A-F]{6}>Foggy</color> — \d+% today \(yesterday was Clear\)", g[2]);
            Assert.DoesNotContain("Foggy > Rainy", string.Concat(g));
        }

        [Fact]
        public void WithoutWeatherTweaksThePlainLineNamesTheRegistrysWeather()
        {
            // Every mod stand-in but WeatherTweaks, put in place before a run that adds only the plug-in.
            var root = HostRun.NewRoot();
            var plugins = Path.Combine(root, "BepInEx", "plugins");
            Directory.CreateDirectory(plugins);
            foreach (var f in Directory.GetFiles(HostRun.PayloadMods).Where(f => !Path.GetFileName(f).StartsWith("WeatherTweaks.")))
                File.Copy(f, Path.Combine(plugins, Path.GetFileName(f)));
            var r = HostRun.Run("frames 130 5\n" + Day + Day + "moon Vow\nkey I\nframes 2\ngui\n", bare: true, root: root);
            Assert.Contains("| Forecast: Stormy + Flooded", r.Guis()[0]);
        }
    }
}
