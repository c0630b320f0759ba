// Stand-in for the game's player controller: one per lobby seat; who holds it and where they are.
using Unity.Netcode;

/// <summary>
/// The game's enum has more causes, such as Strangulation, so the values from Mauling on differ
/// from it.
/// </summary>
public enum CauseOfDeath { Unknown, Bludgeoning, Gravity, Blast, Mauling, Drowning, Abandoned }

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public string playerUsername = "Player";
        public ulong playerClientId;
        public ulong actualClientId;
        public bool isPlayerControlled;
        public bool isPlayerDead;
        public bool isInsideFactory;
        public bool isInHangarShipRoom = true;
        public bool isTypingChat;
        public bool inTerminalMenu;
        public CauseOfDeath causeOfDeath;

        public void KillPlayer(CauseOfDeath cause)
        {
            if (isPlayerDead) return;
            isPlayerDead = true;
            causeOfDeath = cause;
            isInsideFactory = false;
            isInHangarShipRoom = false;
            var sor = StartOfRound.Instance;
            if (sor != null) sor.livingPlayers = sor.CountLiving();
        }
    }
}
