// Stand-in for the WeatherTweaks mod: it takes over WeatherRegistry's weather pass. From the second day on,
// each moon's weather comes from a weighted list of the weathers it can have (clear counts most, every other
// weather grows with the game's difficulty, and yesterday's weather is half as likely again); the first day
// rolls vanilla-style. With uncertain forecasts on, the host's pass also writes a vague forecast per moon.
using System;
using System.Collections.Generic;
using BepInEx;
using UnityEngine;
using WeatherRegistry;

namespace WeatherTweaks
{
    [BepInPlugin("WeatherTweaks", "WeatherTweaks", "1.0.0")]
    [BepInDependency("WeatherRegistry")]
    public sealed class Plugin : BaseUnityPlugin
    {
        void Awake() { WeatherRegistry.WeatherCalculation.Algorithm = new WeatherCalculation.WeatherTweaksWeatherAlgorithm(); }
    }

    public static class WeatherCalculation
    {
        public sealed class WeatherTweaksWeatherAlgorithm : WeatherSelectionAlgorithm
        {
            public override Dictionary<SelectableLevel, LevelWeatherType> SelectWeathers(int connectedPlayersOnServer, StartOfRound startOfRound)
            {
                var picks = Roll(startOfRound);
                UncertainWeather.Forecast(picks, new System.Random(startOfRound.randomMapSeed - startOfRound.gameStats.daysSpent));
                return picks;
            }

            protected override LevelWeatherType Pick(SelectableLevel level, System.Random rng)
            {
                if (StartOfRound.Instance.gameStats.daysSpent < 1)
                    // No day behind it yet: clear two days in three, else one of the moon's own weathers.
                    return level.randomWeathers.Length == 0 || rng.Next(3) != 0
                        ? LevelWeatherType.None : level.randomWeathers[rng.Next(level.randomWeathers.Length)].weatherType;
                return Variables.GetPlanetWeightedList(level, Variables.Difficulty()).Random(rng).VanillaWeatherType;
            }
        }
    }

    public static class Variables
    {
        /// <summary>Grows with the quotas met and the players: 0.05 a quota, 0.01 a player, at most 0.8.</summary>
        internal static float Difficulty()
        {
            var sor = StartOfRound.Instance;
            int players = sor.livingPlayers > 0 ? sor.livingPlayers : sor.connectedPlayersAmount + 1;
            return Mathf.Clamp(TimeOfDay.Instance.timesFulfilledQuota * 0.05f + players * 0.01f, 0f, 0.8f);
        }

        /// <summary>The weathers the moon can have with their weights, after its current (yesterday's) weather.</summary>
        public static WeightHandler GetPlanetWeightedList(SelectableLevel level, float difficulty)
        {
            var sor = StartOfRound.Instance;
            bool hadDay = sor != null && sor.gameStats.daysSpent >= 1;   // before the first day there is no yesterday
            var list = new WeightHandler();
            foreach (var w in WeatherManager.GetPlanetWeathers(level))
            {
                double x = w.DefaultWeight;
                if (w.VanillaWeatherType != LevelWeatherType.None) x *= 1 + difficulty;
                if (hadDay && w.VanillaWeatherType == level.currentWeather) x /= 2;
                list.Add(w, (int)Math.Round(x));
            }
            return list;
        }
    }

    /// <summary>Weathers with weights, and a weighted pick among them.</summary>
    public sealed class WeightHandler
    {
        readonly Dictionary<Weather, int> _weights = new Dictionary<Weather, int>();
        public List<Weather> Keys { get; } = new List<Weather>();

        public void Add(Weather key, int weight)
        {
            if (!_weights.ContainsKey(key)) Keys.Add(key);
            _weights[key] = weight;
        }

        public int Get(Weather key) => _weights.TryGetValue(key, out int w) ? w : 0;

        public Weather Random(System.Random rng)
        {
            int total = 0;
            foreach (var k in Keys) total += Math.Max(0, Get(k));
            int roll = rng.Next(Math.Max(1, total));
            foreach (var k in Keys)
            {
                int w = Math.Max(0, Get(k));
                if (roll < w) return k;
                roll -= w;
            }
            return WeatherManager.GetWeather(LevelWeatherType.None);
        }
    }

    public static class UncertainWeather
    {
        /// <summary>Uncertain forecasts on or off (the mod's setting).</summary>
        public static bool Enabled;
        /// <summary>Planet name to the forecast shown instead of the weather, from the host's last pass.</summary>
        public static Dictionary<string, string> uncertainWeathers = new Dictionary<string, string>();

        // Each moon's forecast: "Unknown", the weather with a question mark, or it and another in either order.
        internal static void Forecast(Dictionary<SelectableLevel, LevelWeatherType> picks, System.Random rng)
        {
            uncertainWeathers.Clear();
            if (!Enabled) return;
            foreach (var kv in picks)
            {
                string name = Shown(kv.Value);
                var others = WeatherManager.GetPlanetWeathers(kv.Key);
                string other = Shown(others[rng.Next(others.Count)].VanillaWeatherType);
                switch (other == name ? 1 : rng.Next(3))
                {
                    case 0: uncertainWeathers[kv.Key.PlanetName] = "Unknown"; break;
                    case 1: uncertainWeathers[kv.Key.PlanetName] = name + "?"; break;
                    default: uncertainWeathers[kv.Key.PlanetName] = rng.Next(2) == 0 ? name + " or " + other : other + " or " + name; break;
                }
            }
        }

        static string Shown(LevelWeatherType t) => t == LevelWeatherType.None ? "Clear" : WeatherManager.GetWeather(t).Name;
    }
}
