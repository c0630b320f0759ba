// Stand-in for Unity Netcode's NetworkObject: identity of a networked GameObject; spawning and
// despawning go through the NetworkSpawnManager.
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkObject : MonoBehaviour
    {
        public ulong NetworkObjectId { get; internal set; }
        public bool IsSpawned { get; internal set; }

        // The behaviours of this object, in order; an RPC message names its target by index here.
        internal NetworkBehaviour[] ChildNetworkBehaviours = new NetworkBehaviour[0];

        public void Spawn(bool destroyWithScene = false)
        {
            var nm = NetworkManager.Singleton;
            if (nm == null || !nm.IsListening || !nm.IsServer)
                throw new NotServerException("Only the server can spawn NetworkObjects");
            nm.SpawnManager.SpawnNetworkObjectLocallyCommon(this, nm.SpawnManager.NextNetworkObjectId(), false, false, nm.LocalClientId, destroyWithScene);
        }

        public void Despawn(bool destroy = true)
        {
            var nm = NetworkManager.Singleton;
            if (nm == null || !IsSpawned) return;
            nm.SpawnManager.OnDespawnObject(this, destroy);
        }

        // A spawned object whose GameObject goes away (Destroy, scene unload) is despawned first.
        private void OnDestroy()
        {
            var nm = NetworkManager.Singleton;
            if (IsSpawned && nm != null && nm.SpawnManager != null) nm.SpawnManager.OnDespawnObject(this, false);
        }
    }

    public class NotServerException : System.Exception
    {
        public NotServerException(string message) : base(message) { }
    }
}
