// Stand-in for Unity Netcode's NetworkSpawnManager: the table of spawned objects. Every spawn and
// despawn goes through SpawnNetworkObjectLocallyCommon and OnDespawnObject.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkSpawnManager
    {
        public readonly Dictionary<ulong, NetworkObject> SpawnedObjects = new Dictionary<ulong, NetworkObject>();
        public readonly HashSet<NetworkObject> SpawnedObjectsList = new HashSet<NetworkObject>();
        public NetworkManager NetworkManager { get; }
        private ulong _nextId = 1;

        internal NetworkSpawnManager(NetworkManager manager) { NetworkManager = manager; }

        internal ulong NextNetworkObjectId() => _nextId++;

        /// <summary>
        /// In this stub, sceneObject, playerObject, ownerClientId and destroyWithScene are ignored,
        /// and no owner or player or scene flags are set; in Unity Netcode, these arguments set the
        /// object's owner, whether it is a player or scene object, and whether it is destroyed with
        /// the scene.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SpawnNetworkObjectLocallyCommon(NetworkObject networkObject, ulong networkId, bool sceneObject, bool playerObject, ulong ownerClientId, bool destroyWithScene)
        {
            if (networkObject.IsSpawned) throw new SpawnStateException("Object is already spawned");
            networkObject.NetworkObjectId = networkId;
            networkObject.ChildNetworkBehaviours = networkObject.GetComponents<NetworkBehaviour>();
            networkObject.IsSpawned = true;
            SpawnedObjects[networkId] = networkObject;
            SpawnedObjectsList.Add(networkObject);
            foreach (var b in networkObject.ChildNetworkBehaviours)
            {
                try { b.OnNetworkSpawn(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnDespawnObject(NetworkObject networkObject, bool destroyGameObject)
        {
            if (networkObject == null || !networkObject.IsSpawned) return;
            SpawnedObjects.Remove(networkObject.NetworkObjectId);
            SpawnedObjectsList.Remove(networkObject);
            networkObject.IsSpawned = false;
            foreach (var b in networkObject.ChildNetworkBehaviours)
            {
                try { if (b != null) b.OnNetworkDespawn(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            if (destroyGameObject) Object.Destroy(networkObject.gameObject);
        }

        // On start, the NetworkObjects already in the loaded scenes are spawned (on a client, as the
        // host's objects arriving with the connection).
        internal void ServerSpawnSceneObjectsOnStartSweep()
        {
            ulong owner = NetworkManager.IsServer ? NetworkManager.LocalClientId : NetworkManager.ServerClientId;
            foreach (var no in Object.FindObjectsByType<NetworkObject>(FindObjectsSortMode.None))
                if (!no.IsSpawned) SpawnNetworkObjectLocallyCommon(no, NextNetworkObjectId(), true, false, owner, false);
        }

        internal void DespawnAll()
        {
            foreach (var no in new List<NetworkObject>(SpawnedObjectsList)) OnDespawnObject(no, false);
        }
    }

    public class SpawnStateException : System.Exception
    {
        public SpawnStateException(string message) : base(message) { }
    }
}
