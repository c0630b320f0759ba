// Stand-in for the Coroner mod: it notes how and where each player died (by patching the game's
// PlayerControllerB.KillPlayer) and words the cause of death for other mods through its API.
using System.Collections.Generic;
using BepInEx;
using GameNetcodeStuff;
using HarmonyLib;

namespace Coroner
{
    public class AdvancedCauseOfDeath
    {
        public CauseOfDeath Vanilla;
        public string Place;   // "inside", "outside", "ship"
    }

    public static class API
    {
        internal static readonly Dictionary<ulong, AdvancedCauseOfDeath> Deaths = new Dictionary<ulong, AdvancedCauseOfDeath>();

        private static readonly Dictionary<CauseOfDeath, string[]> Words = new Dictionary<CauseOfDeath, string[]>
        {
            { CauseOfDeath.Unknown, new[] { "Died of causes unknown", "Nobody saw what happened" } },
            { CauseOfDeath.Bludgeoning, new[] { "Beaten to death", "Clubbed down" } },
            { CauseOfDeath.Gravity, new[] { "Fell to their death", "Found out how far down it was" } },
            { CauseOfDeath.Blast, new[] { "Blown to pieces", "Caught in an explosion" } },
            { CauseOfDeath.Mauling, new[] { "Torn apart", "Mauled to death" } },
            { CauseOfDeath.Drowning, new[] { "Drowned", "Went under and stayed there" } },
            { CauseOfDeath.Abandoned, new[] { "Left behind on the moon", "Missed the ship" } },
        };

        // Null while the player is alive or its death was not seen.
        public static AdvancedCauseOfDeath GetCauseOfDeath(PlayerControllerB player)
        {
            return player != null && player.isPlayerDead && Deaths.TryGetValue(player.playerClientId, out var c) ? c : null;
        }

        // One of the cause's wordings, chosen with the given random, and where it happened.
        public static string StringifyCauseOfDeath(AdvancedCauseOfDeath causeOfDeath, System.Random random)
        {
            if (causeOfDeath == null) return null;
            if (!Words.TryGetValue(causeOfDeath.Vanilla, out var w)) w = Words[CauseOfDeath.Unknown];
            string text = w[(random ?? new System.Random()).Next(w.Length)];
            if (causeOfDeath.Vanilla == CauseOfDeath.Abandoned) return text;
            return text + (causeOfDeath.Place == "inside" ? " inside the facility" : causeOfDeath.Place == "ship" ? " in the ship" : " outside");
        }
    }

    [BepInPlugin("Coroner", "Coroner", "2.2.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake()
        {
            new Harmony("Coroner").Patch(AccessTools.Method(typeof(PlayerControllerB), nameof(PlayerControllerB.KillPlayer)),
                prefix: new HarmonyMethod(typeof(Plugin), nameof(BeforeKill)));
        }

        // Before the game moves the body: where the player was when it died.
        private static void BeforeKill(PlayerControllerB __instance, CauseOfDeath cause)
        {
            if (__instance.isPlayerDead) return;
            API.Deaths[__instance.playerClientId] = new AdvancedCauseOfDeath
            {
                Vanilla = cause,
                Place = __instance.isInsideFactory ? "inside" : __instance.isInHangarShipRoom ? "ship" : "outside",
            };
        }
    }
}
