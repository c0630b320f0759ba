/*
 * Samples Netcode statistics once per interval for the network page. Start records whether the
 * NetSyncGuard plugin is loaded and zeroes the Hooks counters. Each Roll turns those counters into
 * per-second rates, resets them and every sampled field to its unavailable value, then refills
 * what NetworkManager reports: the spawned object count, and either each remote client's RTT when
 * hosting or the RTT to the server when a client. An exception ends the roll early and leaves the
 * fields as far as they got.
 */
using System.Collections.Generic;
using BepInEx.Bootstrap;
using Unity.Netcode;
using UnityEngine;

namespace PerfWatcher
{
    sealed class NetStats
    {
        public bool Available;
        public double RttToHost = -1;
        public readonly List<KeyValuePair<string, double>> ClientRtts = new List<KeyValuePair<string, double>>();
        public int Spawned = -1;
        public double SpawnsPerSec; public double DespawnsPerSec;
        /// <summary>
        /// Latches true on the first positive RTT, and neither Start nor Roll clears it; Overlay
        /// hides every RTT row until then.
        /// </summary>
        public bool RttEverNonZero;
        public bool NetSyncGuardInstalled;

        public void Start()
        {
            // PluginInfos is keyed by plugin GUID, so this only checks that the plugin was loaded.
            NetSyncGuardInstalled = Chainloader.PluginInfos.ContainsKey("talvotor.netsyncguard");
            Hooks.Spawns = 0; Hooks.Despawns = 0;
        }

        public void Roll(double seconds, Context ctx)
        {
            // A zero or negative interval counts as one second, so the rates stay finite; 0 s with
            // 30 spawns reports 30/s, while 2 s with 30 spawns gives 15/s.
            if (seconds <= 0) seconds = 1;
            SpawnsPerSec = Hooks.Spawns / seconds; DespawnsPerSec = Hooks.Despawns / seconds;
            Hooks.Spawns = 0; Hooks.Despawns = 0;
            // With these reset first, a manager that is missing or not listening leaves -1
            // sentinels, and Overlay tests them with >= 0.
            ClientRtts.Clear(); RttToHost = -1; Spawned = -1; Available = false;

            try
            {
                var mgr = NetworkManager.Singleton;
                if (mgr == null || !mgr.IsListening) return;
                Available = ctx.Multiplayer;
                if (mgr.SpawnManager != null) Spawned = mgr.SpawnManager.SpawnedObjectsList.Count;

                var transport = mgr.NetworkConfig != null ? mgr.NetworkConfig.NetworkTransport : null;
                if (transport == null) return;
                if (mgr.IsHost || mgr.IsServer)
                {
                    foreach (var cid in mgr.ConnectedClientsIds)
                    {
                        // The host's own client id is skipped, so only remote players get RTT
                        // rows.
                        if (cid == mgr.LocalClientId) continue;
                        ulong rtt = transport.GetCurrentRtt(cid);
                        if (rtt > 0) RttEverNonZero = true;
                        ClientRtts.Add(new KeyValuePair<string, double>(PlayerName(cid), rtt));
                    }
                }
                else
                {
                    ulong rtt = transport.GetCurrentRtt(transport.ServerClientId);
                    if (rtt > 0) RttEverNonZero = true;
                    RttToHost = rtt;
                }
            }
            catch { }
        }

        private static string PlayerName(ulong clientId)
        {
            try
            {
                var round = StartOfRound.Instance;
                if (round != null && round.allPlayerScripts != null)
                    foreach (var p in round.allPlayerScripts)
                        if (p != null && p.isPlayerControlled && p.actualClientId == clientId)
                            return p.playerUsername;
            }
            catch { }
            // Fallback label when no controlled player script carries this client id.
            return "client " + clientId;
        }
    }
}
