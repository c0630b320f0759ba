// Stand-in for the game's level manager: loads the routed moon's scene, generates its interior with
// DunGen, spawns its scrap and enemies, and clears the level when the ship leaves.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DunGen;
using DunGen.Graph;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IndoorMapType
{
    public DungeonFlow dungeonFlow;
}

public class RoundManager : NetworkBehaviour
{
    public static RoundManager Instance { get; private set; }

    public SelectableLevel currentLevel;
    public RuntimeDungeon dungeonGenerator;
    public bool dungeonCompletedGenerating;
    public IndoorMapType[] dungeonFlowTypes = new IndoorMapType[0];
    public int currentDungeonType = -1;
    public float mapSizeMultiplier = 1f;
    public List<EnemyAI> SpawnedEnemies = new List<EnemyAI>();
    public Item[] scrapItems = new Item[0];
    private System.Random _levelRandom = new System.Random(1);
    private int _seed;

    private void Awake() { Instance = this; }
    private void OnDestroy() { if (Instance == this) Instance = null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadNewLevel(int randomSeed, SelectableLevel newLevel)
    {
        currentLevel = newLevel;
        _seed = randomSeed;
        _levelRandom = new System.Random(randomSeed);
        dungeonCompletedGenerating = false;
        currentDungeonType = -1;
        SetToCurrentLevelWeather();
        SceneManager.LoadScene(newLevel.sceneName, LoadSceneMode.Additive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetToCurrentLevelWeather()
    {
        TimeOfDay.Instance.currentLevel = currentLevel;
        TimeOfDay.Instance.currentLevelWeather = currentLevel.currentWeather;
    }

    // Picks the interior by the moon's weights and starts the generator found in the level scene.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateNewFloor()
    {
        dungeonGenerator = FindObjectsByType<RuntimeDungeon>(FindObjectsSortMode.None)[0];
        int total = 0;
        foreach (var r in currentLevel.dungeonFlowTypes) total += r.rarity;
        int roll = _levelRandom.Next(total), id = currentLevel.dungeonFlowTypes[0].id;
        foreach (var r in currentLevel.dungeonFlowTypes)
        {
            if (roll < r.rarity) { id = r.id; break; }
            roll -= r.rarity;
        }
        currentDungeonType = id;
        var gen = dungeonGenerator.Generator;
        gen.DungeonFlow = dungeonFlowTypes[id].dungeonFlow;
        gen.LengthMultiplier = currentLevel.factorySizeMultiplier * mapSizeMultiplier;
        gen.Seed = _seed;
        gen.OnGenerationStatusChanged += Generator_OnGenerationStatusChanged;
        dungeonGenerator.Generate();
    }

    private void Generator_OnGenerationStatusChanged(DungeonGenerator generator, GenerationStatus status)
    {
        if (status != GenerationStatus.Complete && status != GenerationStatus.Failed) return;
        generator.OnGenerationStatusChanged -= Generator_OnGenerationStatusChanged;
        if (status == GenerationStatus.Failed) Debug.LogWarning("Dungeon generation failed; the level goes ahead with what was built");
        FinishGeneratingLevel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishGeneratingLevel()
    {
        dungeonCompletedGenerating = true;
        SpawnScrapInLevel();
        RefreshEnemiesList();
        StartOfRound.Instance.BeginDescent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnScrapInLevel()
    {
        if (scrapItems.Length == 0) return;
        // Here every item is equally likely and each piece gets a uniform value from 20 to 119.
        // The game instead weights the moon's own scrap list and draws each value from that item's
        // own range.
        int n = _levelRandom.Next(currentLevel.minScrap, currentLevel.maxScrap + 1);
        for (int i = 0; i < n; i++)
            GameFlow.SpawnScrap(scrapItems[_levelRandom.Next(scrapItems.Length)], _levelRandom.Next(20, 120), false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshEnemiesList()
    {
        SpawnedEnemies.RemoveAll(e => e == null || e.isEnemyDead);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkObject SpawnEnemyGameObject(Vector3 spawnPosition, float yRot, int enemyNumber, EnemyType enemyType = null)
    {
        var go = new GameObject(enemyType != null ? enemyType.enemyName : "Enemy " + enemyNumber);
        go.transform.position = spawnPosition;
        go.transform.rotation = Quaternion.Euler(0f, yRot, 0f);
        var no = go.AddComponent<NetworkObject>();
        var ai = go.AddComponent<EnemyAI>();
        ai.enemyType = enemyType;
        GameFlow.PlaceInLevel(go);
        GameFlow.NetSpawn(no, true);
        SpawnedEnemies.Add(ai);
        return no;
    }

    // Whatever is not in the ship goes with the level: loose scrap and every enemy.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DespawnPropsAtEndOfRound(bool despawnAllItems = false)
    {
        foreach (var g in FindObjectsByType<GrabbableObject>(FindObjectsSortMode.None))
            if (despawnAllItems || !g.isInShipRoom) Despawn(g.gameObject);
        foreach (var e in SpawnedEnemies) if (e != null) Despawn(e.gameObject);
        SpawnedEnemies.Clear();
    }

    // The interior is taken down before the level scene unloads.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnloadSceneObjectsEarly()
    {
        if (dungeonGenerator != null && dungeonGenerator.Generator.CurrentDungeon != null)
            Destroy(dungeonGenerator.Generator.CurrentDungeon);
        dungeonCompletedGenerating = false;
    }

    private static void Despawn(GameObject go)
    {
        var no = go.GetComponent<NetworkObject>();
        if (no != null && no.IsSpawned) no.Despawn(true);
        else Destroy(go);
    }
}
