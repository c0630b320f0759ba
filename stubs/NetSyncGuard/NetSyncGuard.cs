// Stand-in for the NetSyncGuard mod: a plug-in that keeps networked objects in step. It works every
// frame (its Update, a coroutine and a postfix on StartOfRound.Update, whose CPU time the host's
// `cost NetSyncGuard MS` sets), and as host it answers its own RPC, RequestAnchorServerRpc, by which a
// client asks for its sync anchor (a networked object the host keeps for each client). A request that
// arrives again while that anchor is spawned would spawn the object twice: the guard drops it and
// logs "Fixed an object ...".
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace NetSyncGuard
{
    [BepInPlugin("talvotor.netsyncguard", "NetSyncGuard", "1.2.0")]
    public class Plugin : BaseUnityPlugin
    {
        // The mod's CPU time a frame, in ms (the host's `cost`). It is split in three equal parts: the
        // Update, the coroutine's step and the postfix each cost a third, so the mod costs about
        // CostMs a frame in all.
        public static double CostMs;
        internal static ManualLogSource Log;

        private void Awake()
        {
            Log = Logger;
            new Harmony(Info.Metadata.GUID).Patch(AccessTools.Method(typeof(StartOfRound), "Update"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(AfterRoundUpdate)));
            GuardLink.Register();
            // The mod's networked object; Netcode spawns it with the scene's objects when the session starts.
            var go = new GameObject("NetSyncGuard");
            DontDestroyOnLoad(go);
            go.AddComponent<NetworkObject>();
            go.AddComponent<GuardLink>();
            StartCoroutine(Watch());
        }

        private void Update() => Burn();

        private IEnumerator Watch()
        {
            while (true)
            {
                Burn();
                yield return null;
            }
        }

        private static void AfterRoundUpdate() => Burn();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Burn()
        {
            double ms = CostMs / 3;
            if (ms <= 0) return;
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalMilliseconds < ms) { }
        }
    }

    // The mod's NetworkBehaviour; its RPC handler is registered in Netcode's handler table the way
    // Netcode's code generation does it.
    public class GuardLink : NetworkBehaviour
    {
        private static readonly uint RequestAnchorServerRpcId = Hash("NetSyncGuard.GuardLink.RequestAnchorServerRpc()");
        private readonly Dictionary<ulong, NetworkObject> _anchors = new Dictionary<ulong, NetworkObject>();

        internal static void Register()
        {
            NetworkManager.__rpc_func_table[RequestAnchorServerRpcId] = __rpc_handler_RequestAnchorServerRpc;
            NetworkManager.__rpc_name_table[RequestAnchorServerRpcId] = "RequestAnchorServerRpc";
        }

        private static void __rpc_handler_RequestAnchorServerRpc(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
        {
            ((GuardLink)target).RequestAnchorServerRpc(rpcParams.Server.Receive.SenderClientId);
        }

        public void RequestAnchorServerRpc(ulong clientId)
        {
            if (!IsServer) return;
            if (!_anchors.TryGetValue(clientId, out var no) || no == null)
            {
                var go = new GameObject("SyncAnchor " + clientId);
                go.transform.SetParent(transform, false);
                _anchors[clientId] = no = go.AddComponent<NetworkObject>();
            }
            if (no.IsSpawned)
            {
                Plugin.Log.LogWarning("Fixed an object: #" + no.NetworkObjectId + " (sync anchor of client " + clientId + ") was asked to spawn again; dropped the repeat spawn");
                return;
            }
            no.Spawn();
        }

        // FNV-1a over the method's signature, standing in for Netcode's RPC method hash.
        private static uint Hash(string signature)
        {
            uint h = 2166136261;
            foreach (char c in signature) { h ^= c; h *= 16777619; }
            return h;
        }
    }
}
