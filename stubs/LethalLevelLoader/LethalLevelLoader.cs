// Stand-in for the LethalLevelLoader mod: its extended records of the game's moons and interiors
// (numberless moon name, route price, each moon's weighted interior list) and its pick of the
// interior at generation, which the game's generator then builds.
using System.Collections.Generic;
using BepInEx;
using DunGen.Graph;
using HarmonyLib;

namespace LethalLevelLoader
{
    public class ExtendedDungeonFlow
    {
        public DungeonFlow DungeonFlow;
        internal int GameIndex;   // index in RoundManager.dungeonFlowTypes
        public string DungeonName { get; internal set; }
    }

    public class ExtendedDungeonFlowWithRarity
    {
        public ExtendedDungeonFlow extendedDungeonFlow;
        public int rarity;
    }

    public class ExtendedLevel
    {
        public SelectableLevel SelectableLevel;
        public int RoutePrice;
        internal readonly List<ExtendedDungeonFlowWithRarity> Interiors = new List<ExtendedDungeonFlowWithRarity>();

        // "85 Rend" -> "Rend": the route number and the spaces after it go.
        public string NumberlessPlanetName => SelectableLevel.PlanetName.TrimStart("0123456789 ".ToCharArray());
    }

    public static class PatchedContent
    {
        internal static readonly List<ExtendedLevel> Levels = new List<ExtendedLevel>();
        internal static readonly List<ExtendedDungeonFlow> Flows = new List<ExtendedDungeonFlow>();
        private static StartOfRound _builtFor;

        public static List<ExtendedDungeonFlow> ExtendedDungeonFlows { get { Build(); return Flows; } }

        // Names for the game's own flows; a flow from elsewhere keeps its asset name.
        private static readonly Dictionary<string, string> FlowNames = new Dictionary<string, string>
            { { "Level1Flow", "Facility" }, { "Level2Flow", "Haunted Mansion" }, { "Level3Flow", "Mineshaft" } };

        // Route prices by moon (the terminal's figures); unknown moons cost nothing.
        private static readonly Dictionary<string, int> Prices = new Dictionary<string, int> { { "Rend", 550 } };

        // The records are made once the game's moons and interiors exist (once per lobby).
        internal static void Build()
        {
            var sor = StartOfRound.Instance;
            var rm = RoundManager.Instance;
            if (sor == null || rm == null || sor == _builtFor) return;
            _builtFor = sor;
            Levels.Clear(); Flows.Clear();
            for (int i = 0; i < rm.dungeonFlowTypes.Length; i++)
            {
                var f = rm.dungeonFlowTypes[i].dungeonFlow;
                Flows.Add(new ExtendedDungeonFlow { DungeonFlow = f, GameIndex = i, DungeonName = FlowNames.TryGetValue(f.name, out var n) ? n : f.name });
            }
            foreach (var l in sor.levels)
            {
                var e = new ExtendedLevel { SelectableLevel = l };
                e.RoutePrice = Prices.TryGetValue(e.NumberlessPlanetName, out var p) ? p : 0;
                foreach (var r in l.dungeonFlowTypes)
                    if (r.id >= 0 && r.id < Flows.Count)
                        e.Interiors.Add(new ExtendedDungeonFlowWithRarity { extendedDungeonFlow = Flows[r.id], rarity = r.rarity });
                Levels.Add(e);
            }
        }
    }

    public static class LevelManager
    {
        public static ExtendedLevel GetExtendedLevel(SelectableLevel level)
        {
            PatchedContent.Build();
            foreach (var e in PatchedContent.Levels) if (e.SelectableLevel == level) return e;
            return null;
        }
    }

    public static class DungeonManager
    {
        public static ExtendedDungeonFlow CurrentExtendedDungeonFlow { get; internal set; }

        // The interiors the moon can have today: those with a positive weight.
        public static List<ExtendedDungeonFlowWithRarity> GetValidExtendedDungeonFlows(ExtendedLevel extendedLevel, bool debugResults)
        {
            var list = new List<ExtendedDungeonFlowWithRarity>();
            if (extendedLevel != null)
                foreach (var r in extendedLevel.Interiors) if (r.rarity > 0) list.Add(r);
            return list;
        }

        // A weighted draw, seeded by the round's map seed so every player draws the same interior.
        internal static ExtendedDungeonFlow Pick(ExtendedLevel level, int seed)
        {
            var list = GetValidExtendedDungeonFlows(level, false);
            int total = 0;
            foreach (var r in list) total += r.rarity;
            if (total <= 0) return null;
            int roll = new System.Random(seed).Next(total);
            foreach (var r in list)
            {
                if (roll < r.rarity) return r.extendedDungeonFlow;
                roll -= r.rarity;
            }
            return null;
        }
    }

    [BepInPlugin("LethalLevelLoader", "LethalLevelLoader", "1.4.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake()
        {
            new Harmony("LethalLevelLoader").Patch(AccessTools.Method(typeof(RoundManager), nameof(RoundManager.GenerateNewFloor)),
                prefix: new HarmonyMethod(typeof(Plugin), nameof(BeforeGenerate)), finalizer: new HarmonyMethod(typeof(Plugin), nameof(AfterGenerate)));
        }

        // The game draws from the moon's list; for this one generation that list holds only the
        // interior picked here, so the generator builds it.
        private static void BeforeGenerate(RoundManager __instance, out IntWithRarity[] __state)
        {
            __state = null;
            var level = __instance.currentLevel;
            var pick = DungeonManager.Pick(LevelManager.GetExtendedLevel(level), StartOfRound.Instance.randomMapSeed);
            DungeonManager.CurrentExtendedDungeonFlow = pick;
            if (pick == null) return;
            __state = level.dungeonFlowTypes;
            level.dungeonFlowTypes = new[] { new IntWithRarity { id = pick.GameIndex, rarity = 1 } };
        }

        private static void AfterGenerate(RoundManager __instance, IntWithRarity[] __state)
        {
            if (__state != null) __instance.currentLevel.dungeonFlowTypes = __state;
        }
    }
}
