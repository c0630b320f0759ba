// Stand-in for the WeatherRegistry mod: the registry of weathers (the game's own and two made of others, with
// names, colours and scrap multipliers), the new day's weather pass through a selection algorithm another mod
// may replace, the host's picks arriving on a client, and a progressing weather changing during the day.
using System;
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace WeatherRegistry
{
    /// <summary>Vanilla: one of the game's weathers; Combined: its parts at once; Progressing: one part, then the next.</summary>
    public enum WeatherType { Vanilla, Combined, Progressing }

    /// <summary>A weather named inside another: a part of a combined one, or a stage of a progressing one.</summary>
    public sealed class WeatherRef
    {
        public string WeatherName;
        public LevelWeatherType WeatherType;
    }

    public sealed class Weather
    {
        public string Name;
        public LevelWeatherType VanillaWeatherType;
        public WeatherType CustomType;
        public Color Color;
        public float ScrapAmountMultiplier = 1f, ScrapValueMultiplier = 1f;
        public int DefaultWeight;
        public WeatherRef[] WeatherTypes = new WeatherRef[0];   // Combined: the parts, in order
        public WeatherRef StartingWeather;                      // Progressing: what the day starts as...
        public WeatherRef LaterWeather;                         // ...and what it turns into
        public float ChangesAt;                                 // at this normalized time of day

        /// <summary>Clear is everywhere; a game weather where the moon lists it; a made-up one where each part is.</summary>
        public bool AvailableOn(SelectableLevel level)
        {
            if (CustomType == WeatherType.Vanilla)
            {
                if (VanillaWeatherType == LevelWeatherType.None) return true;
                foreach (var r in level.randomWeathers) if (r.weatherType == VanillaWeatherType) return true;
                return false;
            }
            var parts = CustomType == WeatherType.Combined ? WeatherTypes : new[] { StartingWeather, LaterWeather };
            foreach (var p in parts) if (!WeatherManager.GetWeather(p.WeatherType).AvailableOn(level)) return false;
            return true;
        }
    }

    public static class WeatherManager
    {
        public static readonly List<Weather> Weathers = new List<Weather>();

        static WeatherManager()
        {
            Add("None", LevelWeatherType.None, default, 150);   // clear has no colour of its own
            Add("DustClouds", LevelWeatherType.DustClouds, new Color(0.8f, 0.7f, 0.5f), 40);
            Add("Rainy", LevelWeatherType.Rainy, new Color(0.4f, 0.6f, 1f), 40);
            Add("Stormy", LevelWeatherType.Stormy, new Color(1f, 0.85f, 0.2f), 40);
            Add("Foggy", LevelWeatherType.Foggy, new Color(0.7f, 0.7f, 0.75f), 40);
            Add("Flooded", LevelWeatherType.Flooded, new Color(0.3f, 0.8f, 0.8f), 40);
            Add("Eclipsed", LevelWeatherType.Eclipsed, new Color(1f, 0.3f, 0.3f), 40);
            // Made-up weathers get the numbers after the game's own.
            var both = Add("Stormy + Flooded", (LevelWeatherType)6, new Color(1f, 0.55f, 0.1f), 20);
            both.CustomType = WeatherType.Combined;
            both.WeatherTypes = new[] { Ref(LevelWeatherType.Stormy), Ref(LevelWeatherType.Flooded) };
            both.ScrapAmountMultiplier = 1.3f;
            both.ScrapValueMultiplier = 1.2f;
            var turns = Add("Foggy > Rainy", (LevelWeatherType)7, new Color(0.7f, 0.5f, 1f), 25);
            turns.CustomType = WeatherType.Progressing;
            turns.StartingWeather = Ref(LevelWeatherType.Foggy);
            turns.LaterWeather = Ref(LevelWeatherType.Rainy);
            turns.ChangesAt = 0.4f;
        }

        static Weather Add(string name, LevelWeatherType type, Color color, int weight)
        {
            var w = new Weather { Name = name, VanillaWeatherType = type, Color = color, DefaultWeight = weight };
            Weathers.Add(w);
            return w;
        }

        static WeatherRef Ref(LevelWeatherType t) => new WeatherRef { WeatherName = GetWeather(t).Name, WeatherType = t };

        /// <summary>The registered weather with this number, or null.</summary>
        public static Weather GetWeather(LevelWeatherType type)
        {
            foreach (var w in Weathers) if (w.VanillaWeatherType == type) return w;
            return null;
        }

        /// <summary>The weathers this moon can have, clear first.</summary>
        public static List<Weather> GetPlanetWeathers(SelectableLevel level)
        {
            var list = new List<Weather>();
            foreach (var w in Weathers) if (w.AvailableOn(level)) list.Add(w);
            return list;
        }

        /// <summary>The name of the moon's weather; with live, on the moon the ship is on, of the weather right now.</summary>
        public static string GetCurrentWeatherName(SelectableLevel level, bool live)
        {
            var type = level.currentWeather;
            var sor = StartOfRound.Instance;
            if (live && sor != null && sor.currentLevel == level && !sor.inShipPhase && TimeOfDay.Instance != null)
                type = TimeOfDay.Instance.currentLevelWeather;
            var w = GetWeather(type);
            return w != null ? w.Name : type.ToString();
        }
    }

    /// <summary>How a new day's weathers are picked. Each moon's pick comes from the day's shared seed, so the
    /// host and every client of the lobby come to the same picks.</summary>
    public abstract class WeatherSelectionAlgorithm
    {
        /// <summary>The host's weather pass at a new day.</summary>
        public virtual Dictionary<SelectableLevel, LevelWeatherType> SelectWeathers(int connectedPlayersOnServer, StartOfRound startOfRound)
            => Roll(startOfRound);

        public Dictionary<SelectableLevel, LevelWeatherType> Roll(StartOfRound startOfRound)
        {
            var rng = new System.Random(startOfRound.randomMapSeed + startOfRound.gameStats.daysSpent);
            var picks = new Dictionary<SelectableLevel, LevelWeatherType>();
            foreach (var level in startOfRound.levels) picks[level] = Pick(level, rng);
            return picks;
        }

        protected abstract LevelWeatherType Pick(SelectableLevel level, System.Random rng);
    }

    /// <summary>The registry's own pass: each weather the moon can have, by its default weight.</summary>
    public sealed class DefaultWeatherAlgorithm : WeatherSelectionAlgorithm
    {
        protected override LevelWeatherType Pick(SelectableLevel level, System.Random rng)
        {
            var list = WeatherManager.GetPlanetWeathers(level);
            int total = 0;
            foreach (var w in list) total += w.DefaultWeight;
            int roll = rng.Next(total);
            foreach (var w in list)
            {
                if (roll < w.DefaultWeight) return w.VanillaWeatherType;
                roll -= w.DefaultWeight;
            }
            return LevelWeatherType.None;
        }
    }

    public static class WeatherCalculation
    {
        /// <summary>The pass in use; a mod that picks weathers its own way puts its algorithm here when it loads.</summary>
        public static WeatherSelectionAlgorithm Algorithm = new DefaultWeatherAlgorithm();
    }

    [BepInPlugin("WeatherRegistry", "WeatherRegistry", "1.0.0")]
    public sealed class Plugin : BaseUnityPlugin
    {
        int _stage = -1;   // the stage of today's progressing weather last put in place

        void Awake()
        {
            var h = new Harmony("WeatherRegistry");
            h.Patch(AccessTools.Method(typeof(StartOfRound), nameof(StartOfRound.SetPlanetsWeather)),
                prefix: new HarmonyMethod(typeof(Plugin), nameof(SetPlanetsWeather)));
            h.Patch(AccessTools.Method(typeof(NetworkManager), nameof(NetworkManager.StartClient)),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(ClientStarted)));
        }

        // The new day's weathers: the host picks them with the algorithm in use; a client receives the host's
        // picks. Either way the game's own roll is skipped.
        static bool SetPlanetsWeather(StartOfRound __instance, int connectedPlayersOnServer)
        {
            var algo = WeatherCalculation.Algorithm;
            var nm = NetworkManager.Singleton;
            if (nm == null || nm.IsServer)
                foreach (var kv in algo.SelectWeathers(connectedPlayersOnServer, __instance)) kv.Key.currentWeather = kv.Value;
            else
                // No sockets here: the host's message is made from the host's own algorithm and the shared seed.
                Networking.WeatherLevelData.UpdateLevelWeathers(Networking.WeatherLevelData.From(algo.Roll(__instance)));
            if (__instance.currentLevel != null) __instance.SetMapScreenInfoToCurrentLevel();
            return false;
        }

        // Joining a lobby: the host sends the weathers it has now.
        static void ClientStarted(NetworkManager __instance, bool __result)
        {
            var sor = StartOfRound.Instance;
            if (!__result || __instance.IsServer || sor == null) return;
            var now = new Dictionary<SelectableLevel, LevelWeatherType>();
            foreach (var l in sor.levels) now[l] = l.currentWeather;
            Networking.WeatherLevelData.UpdateLevelWeathers(Networking.WeatherLevelData.From(now));
        }

        // On the moon, a progressing weather is its starting weather until its change time, then the later one.
        void Update()
        {
            var sor = StartOfRound.Instance;
            var tod = TimeOfDay.Instance;
            var w = sor != null && sor.shipHasLanded && sor.currentLevel != null ? WeatherManager.GetWeather(sor.currentLevel.currentWeather) : null;
            if (w == null || w.CustomType != WeatherType.Progressing || tod == null) { _stage = -1; return; }
            int stage = tod.normalizedTimeOfDay >= w.ChangesAt ? 1 : 0;
            if (stage == _stage) return;
            _stage = stage;
            tod.currentLevelWeather = (stage == 0 ? w.StartingWeather : w.LaterWeather).WeatherType;
        }
    }
}

namespace WeatherRegistry.Networking
{
    /// <summary>One moon's weather as the host sends it.</summary>
    public sealed class WeatherLevelData
    {
        public string LevelName;
        public LevelWeatherType Weather;

        public static WeatherLevelData[] From(Dictionary<SelectableLevel, LevelWeatherType> picks)
        {
            var list = new List<WeatherLevelData>();
            foreach (var kv in picks) list.Add(new WeatherLevelData { LevelName = kv.Key.PlanetName, Weather = kv.Value });
            return list.ToArray();
        }

        /// <summary>A client applies the weathers the host sent.</summary>
        public static void UpdateLevelWeathers(WeatherLevelData[] levelWeathers)
        {
            var sor = StartOfRound.Instance;
            if (sor == null) return;
            foreach (var d in levelWeathers)
                foreach (var l in sor.levels)
                    if (l.PlanetName == d.LevelName) l.currentWeather = d.Weather;
        }
    }
}
