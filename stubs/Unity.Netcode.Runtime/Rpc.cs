// Stand-in for Unity Netcode's RPC plumbing: the reader over a message's bytes and the parameters a
// generated RPC handler receives.
using System;
using System.Text;

namespace Unity.Netcode
{
    public struct FastBufferReader
    {
        private readonly byte[] _data;
        private int _pos;

        public FastBufferReader(byte[] data) { _data = data ?? new byte[0]; _pos = 0; }

        private void Need(int n)
        {
            if (_pos + n > _data.Length) throw new OverflowException("Reading past the end of the buffer");
        }

        public void ReadValueSafe(out int value) { Need(4); value = BitConverter.ToInt32(_data, _pos); _pos += 4; }

        // A string is its UTF-8 byte count (int) and then the bytes.
        public void ReadValueSafe(out string value)
        {
            ReadValueSafe(out int n);
            Need(n);
            value = Encoding.UTF8.GetString(_data, _pos, n);
            _pos += n;
        }
    }

    public struct ServerRpcReceiveParams { public ulong SenderClientId; }
    public struct ServerRpcParams { public ServerRpcReceiveParams Receive; }

    public struct __RpcParams
    {
        public ServerRpcParams Server;
    }
}
