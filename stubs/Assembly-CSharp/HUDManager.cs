// Stand-in for the game's HUD: the end-of-day report and the chat, whose server RPC is registered
// in Netcode's RPC handler table the way Netcode's code generation does it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Unity.Netcode;

public class HUDManager : NetworkBehaviour
{
    public static HUDManager Instance { get; private set; }

    public readonly List<string> ChatMessageHistory = new List<string>();
    public string statsText = "";
    private const int MaxChatLines = 4;

    internal static readonly uint AddTextMessageServerRpcId = RpcHash("HUDManager.AddTextMessageServerRpc(string,int)");

    static HUDManager()
    {
        NetworkManager.__rpc_func_table[AddTextMessageServerRpcId] = __rpc_handler_AddTextMessageServerRpc;
        NetworkManager.__rpc_name_table[AddTextMessageServerRpcId] = "AddTextMessageServerRpc";
    }

    private void Awake() { Instance = this; }
    private void OnDestroy() { if (Instance == this) Instance = null; }

    private static void __rpc_handler_AddTextMessageServerRpc(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams)
    {
        reader.ReadValueSafe(out string text);
        reader.ReadValueSafe(out int playerId);
        ((HUDManager)target).AddTextMessageServerRpc(text, playerId);
    }

    // A chat line from a player: kept with the sender's name, the oldest dropped past the limit.
    public void AddTextMessageServerRpc(string chatMessage, int playerId = -1)
    {
        var sor = StartOfRound.Instance;
        string from = sor != null && playerId >= 0 && playerId < sor.allPlayerScripts.Length ? sor.allPlayerScripts[playerId].playerUsername : "";
        ChatMessageHistory.Add(from.Length > 0 ? "<color=#FF0000>" + from + "</color>: " + chatMessage : chatMessage);
        while (ChatMessageHistory.Count > MaxChatLines) ChatMessageHistory.RemoveAt(0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FillEndGameStats(EndOfGameStats stats)
    {
        var sb = new StringBuilder();
        var sor = StartOfRound.Instance;
        foreach (var p in sor.allPlayerScripts)
            if (p.isPlayerControlled || p.isPlayerDead)
                sb.Append(p.playerUsername).Append(p.isPlayerDead ? " (deceased: " + p.causeOfDeath + ")" : "").Append('\n');
        sb.Append("Days on the job: ").Append(stats.daysSpent + 1).Append("\nDeaths: ").Append(stats.deaths);
        statsText = sb.ToString();
    }

    // FNV-1a over the method's signature, standing in for Netcode's RPC method hash.
    internal static uint RpcHash(string signature)
    {
        uint h = 2166136261;
        foreach (char c in signature) { h ^= c; h *= 16777619; }
        return h;
    }
}
