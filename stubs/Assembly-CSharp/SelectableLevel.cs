// Stand-in for the game's level asset: one moon, its scene, risk, weather and interiors.
using System;
using UnityEngine;

public enum LevelWeatherType { None = -1, DustClouds, Rainy, Stormy, Foggy, Flooded, Eclipsed }

[Serializable]
public class RandomWeatherWithVariables
{
    public LevelWeatherType weatherType;
}

// An interior the moon can have (index into RoundManager.dungeonFlowTypes) with its weight.
[Serializable]
public class IntWithRarity
{
    public int id;
    public int rarity;
}

public class SelectableLevel : ScriptableObject
{
    public string PlanetName;
    public string sceneName;
    public int levelID;
    public string riskLevel;
    public bool planetHasTime = true;
    public float DaySpeedMultiplier = 1f;
    public float factorySizeMultiplier = 1f;
    public LevelWeatherType currentWeather = LevelWeatherType.None;
    public RandomWeatherWithVariables[] randomWeathers = new RandomWeatherWithVariables[0];
    public IntWithRarity[] dungeonFlowTypes = new IntWithRarity[0];
    public int minScrap, maxScrap;
}
