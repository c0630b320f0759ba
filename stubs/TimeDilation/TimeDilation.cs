// Stand-in for the TimeDilation mod: some days a moon's day runs long or short. As the level loads
// it rolls today's dilation for the moon and slows or speeds the game's clock until the ship leaves;
// DilationState publishes it for other mods. Chance is a plain setting (the host's `set`).
using BepInEx;
using HarmonyLib;

namespace TimeDilation
{
    public static class DilationState
    {
        public static float Chance = 0.3f;
        public static string Planet;
        public static int Kind;          // 0 none, 1 long day, 2 short day
        public static int DayPercent;    // how much longer or shorter
        public static float Speed = 1f;  // the clock's speed factor today
        public static string Lore;

        private static readonly string[] LongLore = { "The moon's slow spin stretches the day out.", "Time seems to crawl here today." };
        private static readonly string[] ShortLore = { "The sun races across the sky.", "The day slips by faster than it should." };

        internal static void Roll(SelectableLevel level, int seed)
        {
            var rng = new System.Random(seed ^ 0x5eed);
            Clear();
            if (!level.planetHasTime || rng.NextDouble() >= Chance) return;
            Planet = level.PlanetName;
            Kind = rng.Next(1, 3);
            DayPercent = rng.Next(2, 11) * 5;
            Speed = Kind == 1 ? 100f / (100 + DayPercent) : 100f / (100 - DayPercent);
            var lore = Kind == 1 ? LongLore : ShortLore;
            Lore = lore[rng.Next(lore.Length)];
        }

        internal static void Clear() { Planet = null; Kind = 0; DayPercent = 0; Speed = 1f; Lore = null; }
    }

    [BepInPlugin("TimeDilation", "TimeDilation", "1.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake()
        {
            var h = new Harmony("TimeDilation");
            h.Patch(AccessTools.Method(typeof(RoundManager), nameof(RoundManager.LoadNewLevel)), prefix: new HarmonyMethod(typeof(Plugin), nameof(OnLevelLoad)));
            h.Patch(AccessTools.Method(typeof(StartOfRound), nameof(StartOfRound.ShipHasLeft)), postfix: new HarmonyMethod(typeof(Plugin), nameof(OnShipLeft)));
        }

        private static void OnLevelLoad(int randomSeed, SelectableLevel newLevel)
        {
            DilationState.Roll(newLevel, randomSeed);
            TimeOfDay.Instance.globalTimeSpeedMultiplier *= DilationState.Speed;
        }

        private static void OnShipLeft()
        {
            TimeOfDay.Instance.globalTimeSpeedMultiplier /= DilationState.Speed;
            DilationState.Clear();
        }
    }
}
