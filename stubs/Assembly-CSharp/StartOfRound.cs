// Stand-in for the game's round controller: the ship, the moons, the players and the legs of a day
// (orbit -> lever -> level loads and generates -> landing -> landed -> takeoff -> orbit, next day).
// The round advances in Update, one leg at a time; the host's "stall" also lands here.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndOfGameStats
{
    public int daysSpent;
    public int deaths;
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance { get; private set; }

    public SelectableLevel[] levels = new SelectableLevel[0];
    public SelectableLevel currentLevel;
    public int currentLevelID;
    public bool inShipPhase = true;
    public bool shipHasLanded;
    public bool shipIsLeaving;
    public int connectedPlayersAmount;
    public int livingPlayers = 1;
    public PlayerControllerB[] allPlayerScripts = new PlayerControllerB[0];
    public PlayerControllerB localPlayerController;
    public Transform elevatorTransform;
    public EndOfGameStats gameStats = new EndOfGameStats();
    public int randomMapSeed;
    public string mapScreenText = "";

    internal int StallMs;
    internal enum Leg { Orbit, Loading, Generating, Descending, Landed, Leaving }
    internal Leg leg = Leg.Orbit;
    internal Scene levelScene;
    private int _framesLeft;
    private readonly System.Random _seeds = new System.Random(20240601);
    private const int DescentFrames = 20, LeaveFrames = 20;

    private void Awake()
    {
        Instance = this;
        SceneManager.sceneLoaded += SceneManager_OnLoadComplete1;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneManager_OnLoadComplete1;
        if (Instance == this) Instance = null;
    }

    private void Update()
    {
        // Busy-waits on the main thread for StallMs milliseconds within a single frame, then
        // clears it so the stall happens once; the game's StartOfRound has no such stall.
        if (StallMs > 0)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalMilliseconds < StallMs) { }
            StallMs = 0;
        }
        // The landing completes after a fixed count of frames (DescentFrames), decremented once
        // per Update, unlike the game, where the ship's landing sequence runs with its animation
        // over time.
        if (leg == Leg.Descending && --_framesLeft <= 0)
        {
            leg = Leg.Landed;
            shipHasLanded = true;
            OnShipLandedMiscEvents();
        }
        else if (leg == Leg.Leaving && --_framesLeft <= 0) ShipHasLeft();
    }

    // ---- routing and landing ----

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeLevel(int levelID)
    {
        foreach (var l in levels)
            if (l.levelID == levelID) { currentLevel = l; currentLevelID = levelID; }
        ArriveAtLevel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ArriveAtLevel()
    {
        RoundManager.Instance.currentLevel = currentLevel;
        SetMapScreenInfoToCurrentLevel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMapScreenInfoToCurrentLevel()
    {
        string wx = currentLevel.currentWeather == LevelWeatherType.None ? "" : "\nWeather: " + currentLevel.currentWeather;
        mapScreenText = "Orbiting: " + currentLevel.PlanetName + "\n" + (currentLevel.planetHasTime ? "Risk: " + currentLevel.riskLevel : "") + wx;
    }

    // The lever.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartGame()
    {
        if (leg != Leg.Orbit || currentLevel == null) return;
        leg = Leg.Loading;
        randomMapSeed = _seeds.Next(1, 100000000);
        gameStats.deaths = 0;
        RoundManager.Instance.LoadNewLevel(randomMapSeed, currentLevel);
    }

    // The level scene finished loading additively; a moon with an interior generates it next.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SceneManager_OnLoadComplete1(Scene scene, LoadSceneMode mode)
    {
        if (leg != Leg.Loading || currentLevel == null || scene.name != currentLevel.sceneName) return;
        levelScene = scene;
        if (currentLevel.dungeonFlowTypes.Length == 0) { BeginDescent(); return; }
        leg = Leg.Generating;
        RoundManager.Instance.GenerateNewFloor();
    }

    internal void BeginDescent()
    {
        inShipPhase = false;
        leg = Leg.Descending;
        _framesLeft = DescentFrames;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnShipLandedMiscEvents()
    {
        TimeOfDay.Instance.StartDay(currentLevel);
    }

    // ---- leaving ----

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShipLeave()
    {
        if (leg != Leg.Landed) return;
        leg = Leg.Leaving;
        shipIsLeaving = true;
        _framesLeft = LeaveFrames;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShipHasLeft()
    {
        shipHasLanded = false;
        var rm = RoundManager.Instance;
        foreach (var p in allPlayerScripts) if (p.isPlayerDead) gameStats.deaths++;
        HUDManager.Instance.FillEndGameStats(gameStats);
        rm.DespawnPropsAtEndOfRound();
        rm.UnloadSceneObjectsEarly();
        if (levelScene.IsValid()) SceneManager.UnloadSceneAsync(levelScene);
        levelScene = default;
        inShipPhase = true;
        shipIsLeaving = false;
        leg = Leg.Orbit;
        PassTimeToNextDay(connectedPlayersAmount);
        ReviveDeadPlayers();
        SetShipReadyToLand();
        AutoSaveShipData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PassTimeToNextDay(int connectedPlayersOnServer = 0)
    {
        gameStats.daysSpent++;
        var tod = TimeOfDay.Instance;
        if (tod.daysUntilDeadline > 0) tod.daysUntilDeadline--;
        else if (tod.quotaFulfilled >= tod.profitQuota) tod.SetNewProfitQuota();
        else ResetShip();
        tod.SetBuyingRateForDay();
        SetPlanetsWeather(connectedPlayersOnServer);
    }

    // Each moon's weather for the new day: clear two days in three, else one from its list.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPlanetsWeather(int connectedPlayersOnServer = 0)
    {
        var rng = new System.Random(randomMapSeed + gameStats.daysSpent);
        foreach (var l in levels)
            l.currentWeather = l.randomWeathers.Length == 0 || rng.Next(3) != 0
                ? LevelWeatherType.None : l.randomWeathers[rng.Next(l.randomWeathers.Length)].weatherType;
        if (currentLevel != null) SetMapScreenInfoToCurrentLevel();
    }

    // Quota missed: the crew starts over with the first quota and an empty ship.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetShip()
    {
        gameStats.daysSpent = 0;
        TimeOfDay.Instance.ResetQuota();
        foreach (var g in elevatorTransform.GetComponentsInChildren<GrabbableObject>())
            if (g.IsSpawned) g.NetworkObject.Despawn(true);
            else Destroy(g.gameObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReviveDeadPlayers()
    {
        foreach (var p in allPlayerScripts)
        {
            if (p.isPlayerDead) p.isPlayerControlled = true;
            p.isPlayerDead = false;
            p.causeOfDeath = CauseOfDeath.Unknown;
            p.isInsideFactory = false;
            p.isInHangarShipRoom = true;
        }
        livingPlayers = CountLiving();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetShipReadyToLand()
    {
        TimeOfDay.Instance.ResetClock();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AutoSaveShipData()
    {
        if (IsServer) GameNetworkManager.Instance.SaveGame();
    }

    // ---- players ----

    internal int CountLiving()
    {
        int n = 0;
        foreach (var p in allPlayerScripts) if (p.isPlayerControlled && !p.isPlayerDead) n++;
        return n;
    }

    // A client joins: it takes the first free seat. Returns null when the lobby is full.
    internal PlayerControllerB OnClientConnect(ulong clientId, string username)
    {
        foreach (var p in allPlayerScripts)
        {
            if (p.isPlayerControlled || p.isPlayerDead) continue;
            p.isPlayerControlled = true;
            p.actualClientId = clientId;
            p.playerUsername = username;
            p.isInHangarShipRoom = true;
            connectedPlayersAmount++;
            livingPlayers = CountLiving();
            return p;
        }
        return null;
    }

    internal PlayerControllerB OnClientDisconnect(ulong clientId)
    {
        foreach (var p in allPlayerScripts)
        {
            if (p == localPlayerController || (!p.isPlayerControlled && !p.isPlayerDead) || p.actualClientId != clientId) continue;
            p.isPlayerControlled = false;
            p.isPlayerDead = false;
            p.playerUsername = "Player";
            connectedPlayersAmount--;
            livingPlayers = CountLiving();
            return p;
        }
        return null;
    }
}
