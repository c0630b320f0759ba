// Stand-in for Unity Netcode's transport layer: no sockets, only the round-trip time of each peer,
// which the host program sets (remote clients joining, or this game connecting to a remote host).
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkTransport : MonoBehaviour
    {
        public abstract ulong ServerClientId { get; }
        public abstract ulong GetCurrentRtt(ulong clientId);
        internal abstract void SetRtt(ulong clientId, ulong rttMs);
        internal abstract void ClearRtt(ulong clientId);
        internal abstract void ClearRtts();
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : Unity.Netcode.NetworkTransport
    {
        private readonly Dictionary<ulong, ulong> _rtt = new Dictionary<ulong, ulong>();

        public override ulong ServerClientId => 0;
        public override ulong GetCurrentRtt(ulong clientId) => _rtt.TryGetValue(clientId, out var r) ? r : 0;
        internal override void SetRtt(ulong clientId, ulong rttMs) => _rtt[clientId] = rttMs;
        internal override void ClearRtt(ulong clientId) => _rtt.Remove(clientId);
        internal override void ClearRtts() => _rtt.Clear();
    }
}
