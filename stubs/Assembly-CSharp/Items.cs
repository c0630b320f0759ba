// Stand-in for the game's items and enemies: what the plug-in's scene counts and Day Info read.
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

public class Item : ScriptableObject
{
    public string itemName;
    public bool isScrap;
}

public class GrabbableObject : NetworkBehaviour
{
    public Item itemProperties;
    public int scrapValue;
    public bool isInShipRoom;
}

public class EnemyType : ScriptableObject
{
    public string enemyName;
}

public class EnemyAI : NetworkBehaviour
{
    public EnemyType enemyType;
    public bool isEnemyDead;
    public float AIIntervalTime = 0.2f;
    public PlayerControllerB targetPlayer;
    private float _aiTimer;

    public override void OnNetworkSpawn() { _aiTimer = AIIntervalTime; }

    /// <summary>The level's nodes the enemy can roam to: every tile the dungeon placed, nearest first.</summary>
    public Transform[] allAINodes = new Transform[0];

    public virtual void Start()
    {
        var nodes = new System.Collections.Generic.List<Transform>();
        foreach (var t in FindObjectsByType<Transform>(FindObjectsSortMode.None))
            if (t.gameObject.name.StartsWith("Tile ") || t.gameObject.name.StartsWith("Branch ")) nodes.Add(t);
        var here = transform.position;
        nodes.Sort((a, b) => (a.position - here).sqrMagnitude.CompareTo((b.position - here).sqrMagnitude));
        allAINodes = nodes.ToArray();
    }

    public virtual void Update()
    {
        if (isEnemyDead) return;
        _aiTimer -= Time.deltaTime;
        if (_aiTimer > 0f) return;
        _aiTimer = AIIntervalTime;
        DoAIInterval();
    }

    // The enemy's periodic decision: chase the nearest living player it can reach.
    public virtual void DoAIInterval()
    {
        targetPlayer = null;
        float best = float.MaxValue;
        var sor = StartOfRound.Instance;
        if (sor == null) return;
        foreach (var p in sor.allPlayerScripts)
        {
            if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;
            float d = (p.transform.position - transform.position).sqrMagnitude;
            if (d < best) { best = d; targetPlayer = p; }
        }
        if (targetPlayer == null) return;
        var to = targetPlayer.transform.position - transform.position;
        transform.position += to.magnitude <= 1f ? to : to.normalized;
    }
}
