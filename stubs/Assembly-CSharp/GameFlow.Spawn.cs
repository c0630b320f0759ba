// Stand-in driver, continued: the host's "spawn" and "despawn" verbs make and remove real objects
// that the plug-in's scene counts find (network objects go through Netcode's spawn manager).
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public static partial class GameFlow
{
    private static readonly string[] Kinds = { "enemy", "scrap", "shipscrap", "light", "shadowlight", "rigidbody", "audio", "particles", "camera", "netobject" };
    private static readonly Dictionary<string, List<GameObject>> _spawned = new Dictionary<string, List<GameObject>>();
    private static readonly Dictionary<string, EnemyType> _enemyTypes = new Dictionary<string, EnemyType>(StringComparer.OrdinalIgnoreCase);

    private static string Spawn(string[] args)
    {
        if (args.Length < 2 || Array.IndexOf(Kinds, args[0]) < 0 || !Int(args, 1, out int n) || n < 1)
            return "usage: spawn " + string.Join("|", Kinds) + " N [ARG]";
        string kind = args[0];
        int value = 0;
        if ((kind == "scrap" || kind == "shipscrap") && (!Int(args, 2, out value) || value < 0)) return "usage: spawn " + kind + " N VALUE";
        if (kind == "enemy" && args.Length < 3) return "usage: spawn enemy N NAME";
        for (int i = 0; i < n; i++)
        {
            switch (kind)
            {
                case "enemy": Track(kind, RoundManager.Instance.SpawnEnemyGameObject(new Vector3(i * 2f, 0f, 0f), 0f, i, EnemyTypeNamed(args[2])).gameObject); break;
                case "scrap": SpawnScrap(RoundManager.Instance.scrapItems[i % RoundManager.Instance.scrapItems.Length], value, false); break;
                case "shipscrap": SpawnScrap(RoundManager.Instance.scrapItems[i % RoundManager.Instance.scrapItems.Length], value, true); break;
                case "netobject":
                    var go = Track(kind, new GameObject("NetworkObject"));
                    NetSpawn(go.AddComponent<NetworkObject>(), true);
                    break;
                default: MakePlain(kind); break;
            }
        }
        return "spawned " + n + " " + kind + (kind == "enemy" ? " " + args[2] : "");
    }

    private static void MakePlain(string kind)
    {
        var go = Track(kind, new GameObject(kind));
        switch (kind)
        {
            case "light":
            case "shadowlight":
                var l = go.AddComponent<Light>();
                l.intensity = 1f;
                l.shadows = kind == "light" ? LightShadows.None : LightShadows.Soft;
                break;
            case "rigidbody": go.AddComponent<Rigidbody>().WakeUp(); break;
            case "audio":
                var a = go.AddComponent<AudioSource>();
                a.loop = true;
                a.Play();
                break;
            case "particles": go.AddComponent<ParticleSystem>().Play(); break;
            case "camera": go.AddComponent<Camera>(); break;
        }
    }

    private static EnemyType EnemyTypeNamed(string name)
    {
        if (_enemyTypes.TryGetValue(name, out var t) && t != null) return t;
        t = ScriptableObject.CreateInstance<EnemyType>();
        t.name = t.enemyName = name;
        return _enemyTypes[name] = t;
    }

    // Scrap in the level (or, while in orbit, wherever the game is), or on the ship's floor.
    internal static GrabbableObject SpawnScrap(Item item, int value, bool inShip)
    {
        var go = Track(inShip ? "shipscrap" : "scrap", new GameObject(item.itemName));
        go.AddComponent<NetworkObject>();
        var g = go.AddComponent<GrabbableObject>();
        g.itemProperties = item;
        g.scrapValue = value;
        g.isInShipRoom = inShip;
        if (inShip) go.transform.SetParent(StartOfRound.Instance.elevatorTransform, false);
        NetSpawn(g.NetworkObject, !inShip);
        return g;
    }

    // This game spawns as the host; as a client, the object is one the remote host spawned.
    internal static void NetSpawn(NetworkObject no, bool destroyWithScene) => NetworkManager.Singleton.ReceiveSpawn(no, destroyWithScene);

    private static GameObject Track(string kind, GameObject go)
    {
        if (!_spawned.TryGetValue(kind, out var list)) _spawned[kind] = list = new List<GameObject>();
        list.Add(go);
        if (kind != "shipscrap") PlaceInLevel(go);
        return go;
    }

    // While a level is loaded, what appears hangs under its root and goes when the level scene unloads.
    internal static void PlaceInLevel(GameObject go)
    {
        if (_levelRoot != null && go.transform.parent == null) go.transform.SetParent(_levelRoot, true);
    }

    private static string Despawn(string[] args)
    {
        if (args.Length < 2 || Array.IndexOf(Kinds, args[0]) < 0 || !Int(args, 1, out int n) || n < 1)
            return "usage: despawn " + string.Join("|", Kinds) + " N";
        string kind = args[0];
        if (!_spawned.TryGetValue(kind, out var list)) list = new List<GameObject>();
        list.RemoveAll(go => go == null);
        int done = 0;
        while (done < n && list.Count > 0)
        {
            var go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            var ai = go.GetComponent<EnemyAI>();
            if (ai != null) RoundManager.Instance.SpawnedEnemies.Remove(ai);
            var no = go.GetComponent<NetworkObject>();
            if (no != null && no.IsSpawned) no.Despawn(true);
            else UnityEngine.Object.Destroy(go);
            done++;
        }
        return "despawned " + done + " " + kind;
    }
}
