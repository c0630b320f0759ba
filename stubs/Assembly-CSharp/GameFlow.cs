// Stand-in driver of the game for the host program: Boot creates the game's objects (a host session
// with the ship in orbit on day 1) and Command carries out the host's game verbs through the same
// methods the game itself uses. Command returns null for a verb it does not know.
using System;
using System.Collections.Generic;
using System.Globalization;
using GameNetcodeStuff;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.StandIn;

public static partial class GameFlow
{
    private static readonly Dictionary<string, ulong> _remote = new Dictionary<string, ulong>(StringComparer.OrdinalIgnoreCase);
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Boot()
    {
        if (StartOfRound.Instance != null) return;
        var net = new GameObject("NetworkManager");
        UnityEngine.Object.DontDestroyOnLoad(net);
        var nm = net.AddComponent<NetworkManager>();
        nm.NetworkConfig.NetworkTransport = net.AddComponent<UnityTransport>();
        var gnm = new GameObject("GameNetworkManager");
        UnityEngine.Object.DontDestroyOnLoad(gnm);
        var session = gnm.AddComponent<GameNetworkManager>();

        var rm = Networked<RoundManager>("RoundManager");
        rm.dungeonFlowTypes = Moons.Interiors();
        rm.scrapItems = Moons.Scrap();
        Networked<TimeOfDay>("TimeOfDay");
        Networked<HUDManager>("HUDManager");
        var sor = Networked<StartOfRound>("StartOfRound");
        sor.levels = Moons.Levels();
        sor.elevatorTransform = new GameObject("HangarShip").transform;
        sor.allPlayerScripts = new PlayerControllerB[4];
        for (int i = 0; i < 4; i++)
        {
            var p = Networked<PlayerControllerB>(i == 0 ? "Player" : "Player (" + i + ")");
            p.playerClientId = (ulong)i;
            sor.allPlayerScripts[i] = p;
        }
        var local = sor.allPlayerScripts[0];
        local.isPlayerControlled = true;
        new GameObject("PlayerCamera").AddComponent<Camera>().transform.SetParent(local.transform, false);
        sor.localPlayerController = session.localPlayerController = local;
        foreach (var level in sor.levels) Engine.RegisterScene(level.sceneName, BuildLevelScene);
        sor.ChangeLevel(sor.levels[0].levelID);
        nm.StartHost();
    }

    // A level scene's content: the root that the level's objects hang under, and the interior's generator.
    private static Transform _levelRoot;
    private static void BuildLevelScene(UnityEngine.SceneManagement.Scene scene)
    {
        _levelRoot = new GameObject("Environment").transform;
        foreach (var level in StartOfRound.Instance.levels)
            if (level.sceneName == scene.name && level.dungeonFlowTypes.Length > 0)
                new GameObject("DungeonGenerator").AddComponent<DunGen.RuntimeDungeon>();
    }

    private static T Networked<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkObject>();
        return go.AddComponent<T>();
    }

    public static string Command(string verb, string[] args)
    {
        var sor = StartOfRound.Instance;
        if (sor == null) return Verbs.Contains(verb) ? "the game has not started" : null;
        var local = sor.localPlayerController;
        switch (verb)
        {
            case "stall":
                if (!Int(args, 0, out int ms) || ms < 0) return "usage: stall MS";
                sor.StallMs += ms;
                return "the next frame's game update takes " + ms + " ms more";
            case "chat":
                if (args.Length < 1 || (args[0] != "on" && args[0] != "off")) return "usage: chat on|off";
                local.isTypingChat = args[0] == "on";
                return "chat " + args[0];
            case "quality":
                if (!Int(args, 0, out int q) || q < 0) return "usage: quality N";
                QualitySettings.SetQualityLevel(q);
                return "quality " + QualitySettings.GetQualityLevel();
            case "moon": return Route(sor, string.Join(" ", args));
            case "lever":
                if (sor.leg != StartOfRound.Leg.Orbit) return "the ship is not in orbit";
                sor.StartGame();
                return "lever pulled: landing on " + sor.currentLevel.PlanetName;
            case "takeoff":
                if (sor.leg != StartOfRound.Leg.Landed) return "the ship has not landed";
                sor.ShipLeave();
                return "the ship is leaving " + sor.currentLevel.PlanetName;
            case "inside":
            case "outside":
            case "ship":
                if (local.isPlayerDead) return "the local player is dead";
                if (verb != "ship" && sor.inShipPhase) return "the ship is not on a moon";
                local.isInsideFactory = verb == "inside";
                local.isInHangarShipRoom = verb == "ship";
                return "local player " + (verb == "ship" ? "in the ship" : verb);
            case "die":
                if (local.isPlayerDead) return "the local player is already dead";
                if (sor.inShipPhase) return "the ship is not on a moon";
                var cause = CauseOfDeath.Unknown;
                if (args.Length > 0 && !Enum.TryParse(args[0], true, out cause)) return "unknown cause; one of " + string.Join(", ", Enum.GetNames(typeof(CauseOfDeath)));
                local.KillPlayer(cause);
                return "local player died (" + cause + ")";
            case "join": return Join(sor, args);
            case "leave": return Leave(sor, args);
            case "client": return BecomeClient(sor, args);
            case "spawn": return Spawn(args);
            case "despawn": return Despawn(args);
            case "weather":
                if (args.Length < 1) return "usage: weather NAME";
                LevelWeatherType w;
                if (args[0].Equals("Clear", StringComparison.OrdinalIgnoreCase)) w = LevelWeatherType.None;
                else if (!Enum.TryParse(args[0], true, out w)) return "unknown weather; one of Clear, " + string.Join(", ", Enum.GetNames(typeof(LevelWeatherType)));
                TimeOfDay.Instance.currentLevelWeather = w;
                return "weather " + w;
            case "time":
                if (args.Length < 1 || !float.TryParse(args[0], NumberStyles.Float, Inv, out float f) || f < 0 || f > 1) return "usage: time F (0..1)";
                TimeOfDay.Instance.SetTime(f);
                return "time " + TimeOfDay.Instance.normalizedTimeOfDay.ToString("0.###", Inv);
            case "rpc": return Rpc(args);
        }
        return null;
    }

    private static readonly HashSet<string> Verbs = new HashSet<string> { "stall", "chat", "quality", "moon", "lever", "takeoff", "inside", "outside", "ship", "die", "join", "leave", "client", "spawn", "despawn", "weather", "time", "rpc" };

    private static bool Int(string[] args, int i, out int v)
    {
        v = 0;
        return args.Length > i && int.TryParse(args[i], NumberStyles.Integer, Inv, out v);
    }

    // NAME matches a moon's planet name whole, without its route number, or by its route number.
    private static string Route(StartOfRound sor, string name)
    {
        if (name.Length == 0) return "usage: moon NAME";
        if (sor.leg != StartOfRound.Leg.Orbit) return "the ship is not in orbit";
        foreach (var l in sor.levels)
        {
            int sp = l.PlanetName.IndexOf(' ');
            if (!l.PlanetName.Equals(name, StringComparison.OrdinalIgnoreCase)
                && !l.PlanetName.Substring(sp + 1).Equals(name, StringComparison.OrdinalIgnoreCase)
                && l.PlanetName.Substring(0, Math.Max(0, sp)) != name) continue;
            sor.ChangeLevel(l.levelID);
            return "routed to " + l.PlanetName;
        }
        var names = new List<string>();
        foreach (var l in sor.levels) names.Add(l.PlanetName);
        return "unknown moon " + name + "; one of " + string.Join(", ", names);
    }

    private static string Join(StartOfRound sor, string[] args)
    {
        var nm = NetworkManager.Singleton;
        if (args.Length < 1) return "usage: join NAME [RTT]";
        int rtt = 0;
        if (args.Length > 1 && (!Int(args, 1, out rtt) || rtt < 0)) return "usage: join NAME [RTT]";
        if (nm == null || !nm.IsServer) return "only the host takes in players";
        if (_remote.ContainsKey(args[0])) return args[0] + " is already here";
        ulong id = nm.ConnectRemoteClient((ulong)rtt);
        if (sor.OnClientConnect(id, args[0]) == null) { nm.DisconnectRemoteClient(id); return "the lobby is full"; }
        _remote[args[0]] = id;
        return args[0] + " joined as client " + id + " (RTT " + rtt + " ms); " + Players(sor);
    }

    private static string Leave(StartOfRound sor, string[] args)
    {
        if (args.Length < 1) return "usage: leave NAME";
        if (!_remote.TryGetValue(args[0], out ulong id)) return "no player named " + args[0];
        _remote.Remove(args[0]);
        sor.OnClientDisconnect(id);
        NetworkManager.Singleton?.DisconnectRemoteClient(id);
        return args[0] + " left; " + Players(sor);
    }

    private static string Players(StartOfRound sor)
    {
        int n = sor.connectedPlayersAmount + 1;
        return n + (n == 1 ? " player" : " players");
    }

    // This game leaves its own session and connects to a remote host RTT ms away.
    private static string BecomeClient(StartOfRound sor, string[] args)
    {
        if (!Int(args, 0, out int rtt) || rtt < 0) return "usage: client RTT";
        var nm = NetworkManager.Singleton;
        if (!nm.IsServer && nm.IsListening) { nm.SetRttToServer((ulong)rtt); return "RTT to the host is now " + rtt + " ms"; }
        foreach (var id in _remote.Values) sor.OnClientDisconnect(id);
        _remote.Clear();
        nm.Shutdown();
        nm.StartClient();
        nm.SetRttToServer((ulong)rtt);
        sor.localPlayerController.actualClientId = nm.LocalClientId;
        sor.OnClientConnect(NetworkManager.ServerClientId, "Host");
        return "client " + nm.LocalClientId + " of a remote host (RTT " + rtt + " ms); " + Players(sor);
    }

    // N messages for the RPC handler registered under NAME arrive from a remote player (or this one).
    private static string Rpc(string[] args)
    {
        if (args.Length < 1) return "usage: rpc NAME [N]";
        int n = 1;
        if (args.Length > 1 && (!Int(args, 1, out n) || n < 1)) return "usage: rpc NAME [N]";
        var nm = NetworkManager.Singleton;
        ulong sender = nm.LocalClientId;
        foreach (var id in _remote.Values) { sender = id; break; }
        byte[] payload = null;
        if (args[0] == "AddTextMessageServerRpc") payload = ChatPayload("hello from client " + sender, (int)Seat(sender));
        int queued = nm.ReceiveRpc(args[0], n, sender, payload);
        if (queued == -1) return "no RPC handler named " + args[0];
        if (queued < 0) return "no spawned object receives " + args[0];
        return queued + " " + args[0] + " message" + (queued == 1 ? "" : "s") + " queued";
    }

    private static ulong Seat(ulong clientId)
    {
        foreach (var p in StartOfRound.Instance.allPlayerScripts)
            if (p.isPlayerControlled && p.actualClientId == clientId) return p.playerClientId;
        return 0;
    }

    private static byte[] ChatPayload(string text, int playerId)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(text);
        var data = new List<byte>(BitConverter.GetBytes(bytes.Length));
        data.AddRange(bytes);
        data.AddRange(BitConverter.GetBytes(playerId));
        return data.ToArray();
    }
}
