// Stand-in for Unity Netcode's NetworkBehaviour: a MonoBehaviour on a NetworkObject, told when its
// object spawns and despawns.
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        private NetworkObject _networkObject;

        public NetworkObject NetworkObject => _networkObject != null ? _networkObject : (_networkObject = GetComponent<NetworkObject>());
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public bool IsSpawned => NetworkObject != null && NetworkObject.IsSpawned;
        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
    }
}
