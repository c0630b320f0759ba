// Stand-in for Unity Netcode's NetworkManager: host/client state, connected clients, the RPC handler
// tables and the spawn manager. There are no sockets: remote clients and round-trip times are set by
// the host program through the internal members below (used by the game stand-in's GameFlow).
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        internal delegate void RpcReceiveHandler(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams);

        // Filled by each NetworkBehaviour class that declares RPCs (id -> handler, id -> method name).
        internal static readonly Dictionary<uint, RpcReceiveHandler> __rpc_func_table = new Dictionary<uint, RpcReceiveHandler>();
        internal static readonly Dictionary<uint, string> __rpc_name_table = new Dictionary<uint, string>();

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();
        public NetworkSpawnManager SpawnManager { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }
        public const ulong ServerClientId = 0;
        public IReadOnlyList<ulong> ConnectedClientsIds => _clients;

        internal NetworkMessageManager MessageManager;
        private readonly List<ulong> _clients = new List<ulong>();
        private ulong _nextClientId = 1;

        private void Awake() { if (Singleton == null) Singleton = this; }
        private void OnDestroy() { if (Singleton == this) { Shutdown(); Singleton = null; } }

        public bool StartHost()
        {
            if (IsListening) return false;
            IsServer = IsClient = true;
            LocalClientId = ServerClientId;
            _clients.Clear(); _clients.Add(LocalClientId);
            Begin();
            return true;
        }

        // A client of a remote host; the host's scene objects are spawned here as they would be on connecting.
        public bool StartClient()
        {
            if (IsListening) return false;
            IsServer = false; IsClient = true;
            LocalClientId = _nextClientId++;
            _clients.Clear(); _clients.Add(LocalClientId);
            Begin();
            return true;
        }

        private void Begin()
        {
            IsListening = true;
            SpawnManager = new NetworkSpawnManager(this);
            MessageManager = new NetworkMessageManager(this);
            MessageManager.Install();
            SpawnManager.ServerSpawnSceneObjectsOnStartSweep();
        }

        public void Shutdown()
        {
            if (!IsListening) return;
            SpawnManager.DespawnAll();
            MessageManager.Uninstall();
            IsListening = IsServer = IsClient = false;
            _clients.Clear();
            NetworkConfig.NetworkTransport?.ClearRtts();
        }

        // ---- stand-in driver (the host program's "join", "leave", "client" and "rpc" commands) ----

        internal ulong ConnectRemoteClient(ulong rttMs)
        {
            ulong id = _nextClientId++;
            _clients.Add(id);
            NetworkConfig.NetworkTransport?.SetRtt(id, rttMs);
            return id;
        }

        internal bool DisconnectRemoteClient(ulong id)
        {
            if (id == LocalClientId || !_clients.Remove(id)) return false;
            NetworkConfig.NetworkTransport?.ClearRtt(id);
            return true;
        }

        // On a client, an object the remote host spawned arrives and is spawned here.
        internal void ReceiveSpawn(NetworkObject networkObject, bool destroyWithScene)
        {
            if (IsServer) networkObject.Spawn(destroyWithScene);
            else SpawnManager.SpawnNetworkObjectLocallyCommon(networkObject, SpawnManager.NextNetworkObjectId(), false, false, ServerClientId, destroyWithScene);
        }

        internal void SetRttToServer(ulong rttMs) => NetworkConfig.NetworkTransport?.SetRtt(ServerClientId, rttMs);

        // Queues count messages for the handler registered under name; returns how many were queued,
        // -1 when no handler has that name, -2 when no spawned object can receive it.
        internal int ReceiveRpc(string name, int count, ulong senderClientId, byte[] payload)
        {
            if (!IsListening) return -2;
            return MessageManager.Receive(name, count, senderClientId, payload);
        }
    }

    public class NetworkConfig
    {
        public NetworkTransport NetworkTransport;
    }
}
