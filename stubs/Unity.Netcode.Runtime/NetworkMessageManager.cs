// Stand-in for Unity Netcode's message layer: incoming RPC messages wait in a queue that
// ProcessIncomingMessageQueue empties once a frame, from a player-loop step of its own
// (NetworkUpdateLoop.NetworkEarlyUpdate in the EarlyUpdate stage), handing each one to the handler
// registered for it in NetworkManager.__rpc_func_table.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.LowLevel;

namespace Unity.Netcode
{
    public static class NetworkUpdateLoop
    {
        // Marker type of Netcode's step in the EarlyUpdate stage.
        public struct NetworkEarlyUpdate { }
    }

    internal class NetworkMessageManager
    {
        private struct RpcMessage
        {
            public ulong NetworkObjectId;
            public ushort NetworkBehaviourId;
            public uint NetworkMethodId;
            public ulong SenderClientId;
            public byte[] Payload;
        }

        private readonly NetworkManager _manager;
        private readonly Queue<RpcMessage> _incoming = new Queue<RpcMessage>();
        // The NetworkBehaviour type that declares each RPC, taken from its registered handler.
        private static readonly Dictionary<uint, Type> _rpcTypes = new Dictionary<uint, Type>();

        internal NetworkMessageManager(NetworkManager manager) { _manager = manager; }

        internal void Install()
        {
            foreach (var id in NetworkManager.__rpc_func_table.Keys) RpcType(id);
            var root = PlayerLoop.GetCurrentPlayerLoop();
            var stages = root.subSystemList;
            for (int i = 0; stages != null && i < stages.Length; i++)
            {
                if (stages[i].type != typeof(UnityEngine.PlayerLoop.EarlyUpdate)) continue;
                var steps = new List<PlayerLoopSystem>(stages[i].subSystemList ?? new PlayerLoopSystem[0]);
                if (steps.Exists(s => s.type == typeof(NetworkUpdateLoop.NetworkEarlyUpdate))) return;
                int at = steps.FindIndex(s => s.type == typeof(UnityEngine.PlayerLoop.EarlyUpdate.ScriptRunDelayedStartupFrame));
                var step = new PlayerLoopSystem { type = typeof(NetworkUpdateLoop.NetworkEarlyUpdate), updateDelegate = RunStep };
                steps.Insert(at < 0 ? steps.Count : at, step);
                stages[i].subSystemList = steps.ToArray();
                PlayerLoop.SetPlayerLoop(root);
                return;
            }
        }

        internal void Uninstall()
        {
            _incoming.Clear();
            var root = PlayerLoop.GetCurrentPlayerLoop();
            if (Remove(ref root)) PlayerLoop.SetPlayerLoop(root);
        }

        private static bool Remove(ref PlayerLoopSystem sys)
        {
            if (sys.subSystemList == null) return false;
            bool changed = false;
            var kept = new List<PlayerLoopSystem>();
            foreach (var s in sys.subSystemList)
            {
                if (s.type == typeof(NetworkUpdateLoop.NetworkEarlyUpdate)) { changed = true; continue; }
                var c = s;
                if (Remove(ref c)) changed = true;
                kept.Add(c);
            }
            if (changed) sys.subSystemList = kept.ToArray();
            return changed;
        }

        private static void RunStep()
        {
            var nm = NetworkManager.Singleton;
            if (nm != null && nm.IsListening && nm.MessageManager != null) nm.MessageManager.ProcessIncomingMessageQueue();
        }

        private static Type RpcType(uint id)
        {
            if (_rpcTypes.TryGetValue(id, out var t)) return t;
            if (!NetworkManager.__rpc_func_table.TryGetValue(id, out var h)) return null;
            t = h.Method.DeclaringType;
            if (t == null || !typeof(NetworkBehaviour).IsAssignableFrom(t)) return null;
            _rpcTypes[id] = t;
            return t;
        }

        /// <summary>
        /// This stub finds the RPC by its registered method name, sends it to the first spawned
        /// object that carries a behaviour of the declaring type, and queues the same message count
        /// times with the given sender. In Netcode, by contrast, each message arrives from the
        /// transport already carrying its target object id, behaviour index and method hash.
        /// </summary>
        internal int Receive(string name, int count, ulong sender, byte[] payload)
        {
            uint id = 0; bool found = false;
            foreach (var kv in NetworkManager.__rpc_name_table)
                if (kv.Value == name && NetworkManager.__rpc_func_table.ContainsKey(kv.Key)) { id = kv.Key; found = true; break; }
            if (!found) return -1;
            var type = RpcType(id);
            if (type == null) return -2;
            foreach (var no in _manager.SpawnManager.SpawnedObjectsList)
            {
                int idx = Array.FindIndex(no.ChildNetworkBehaviours, b => b != null && type.IsInstanceOfType(b));
                if (idx < 0) continue;
                for (int i = 0; i < count; i++)
                    _incoming.Enqueue(new RpcMessage { NetworkObjectId = no.NetworkObjectId, NetworkBehaviourId = (ushort)idx, NetworkMethodId = id, SenderClientId = sender, Payload = payload ?? new byte[0] });
                return count;
            }
            return -2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ProcessIncomingMessageQueue()
        {
            while (_incoming.Count > 0)
            {
                var m = _incoming.Dequeue();
                if (!_manager.SpawnManager.SpawnedObjects.TryGetValue(m.NetworkObjectId, out var no) || no == null) continue;
                if (m.NetworkBehaviourId >= no.ChildNetworkBehaviours.Length) continue;
                if (!NetworkManager.__rpc_func_table.TryGetValue(m.NetworkMethodId, out var handler)) continue;
                var p = new __RpcParams { Server = new ServerRpcParams { Receive = new ServerRpcReceiveParams { SenderClientId = m.SenderClientId } } };
                try { handler(no.ChildNetworkBehaviours[m.NetworkBehaviourId], new FastBufferReader(m.Payload), p); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
