// Stand-in for the game's level and item assets: a few moons with their scenes, risk, weathers and
// interiors, the interiors' DunGen flows and some scrap items.
using DunGen.Graph;
using UnityEngine;

internal static class Moons
{
    internal static SelectableLevel[] Levels() => new[]
    {
        Level(0, "41 Experimentation", "Level1Experimentation", "B", 1f, 1f, 4, 8, Wx(LevelWeatherType.Rainy, LevelWeatherType.Stormy, LevelWeatherType.Foggy, LevelWeatherType.Flooded, LevelWeatherType.Eclipsed), Int(0, 100), Int(2, 10)),
        Level(1, "220 Assurance", "Level2Assurance", "D", 1f, 1f, 5, 9, Wx(LevelWeatherType.Rainy, LevelWeatherType.Stormy, LevelWeatherType.Foggy, LevelWeatherType.Eclipsed), Int(0, 100), Int(2, 20)),
        Level(2, "56 Vow", "Level3Vow", "C", 1.3f, 1.2f, 6, 10, Wx(LevelWeatherType.Stormy, LevelWeatherType.Foggy, LevelWeatherType.Flooded), Int(0, 100), Int(1, 30), Int(2, 40)),
        Level(3, "71 Gordion", "CompanyBuilding", "", 1f, 1f, 0, 0, Wx()),
        Level(5, "85 Rend", "Level5Rend", "A", 1f, 1.8f, 8, 12, Wx(LevelWeatherType.Stormy, LevelWeatherType.Foggy, LevelWeatherType.Eclipsed), Int(1, 200), Int(0, 30)),
    };

    // Indexed by the levels' interior ids.
    internal static IndoorMapType[] Interiors() => new[] { Map("Level1Flow", 12, 6), Map("Level2Flow", 10, 8), Map("Level3Flow", 14, 5) };

    internal static Item[] Scrap() => new[] { Scrap("Brass bell"), Scrap("Cog"), Scrap("Old mug"), Scrap("Tin can") };

    internal static Item Scrap(string name)
    {
        var i = ScriptableObject.CreateInstance<Item>();
        i.name = i.itemName = name;
        i.isScrap = true;
        return i;
    }

    private static SelectableLevel Level(int id, string planet, string scene, string risk, float daySpeed, float size, int minScrap, int maxScrap, RandomWeatherWithVariables[] wx, params IntWithRarity[] interiors)
    {
        var l = ScriptableObject.CreateInstance<SelectableLevel>();
        l.name = scene + "Level";
        l.levelID = id; l.PlanetName = planet; l.sceneName = scene; l.riskLevel = risk;
        l.planetHasTime = interiors.Length > 0;
        l.DaySpeedMultiplier = daySpeed; l.factorySizeMultiplier = size;
        l.minScrap = minScrap; l.maxScrap = maxScrap;
        l.randomWeathers = wx; l.dungeonFlowTypes = interiors;
        return l;
    }

    private static RandomWeatherWithVariables[] Wx(params LevelWeatherType[] types)
    {
        var a = new RandomWeatherWithVariables[types.Length];
        for (int i = 0; i < types.Length; i++) a[i] = new RandomWeatherWithVariables { weatherType = types[i] };
        return a;
    }

    private static IntWithRarity Int(int id, int rarity) => new IntWithRarity { id = id, rarity = rarity };

    private static IndoorMapType Map(string flowName, int mainPath, int branches)
    {
        var f = ScriptableObject.CreateInstance<DungeonFlow>();
        f.name = flowName;
        f.MainPathLength = mainPath; f.BranchCount = branches;
        return new IndoorMapType { dungeonFlow = f };
    }
}
