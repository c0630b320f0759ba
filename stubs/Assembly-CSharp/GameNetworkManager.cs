// Stand-in for the game's session manager: the local player, the game's version and the save data
// gathered at the end of each day (kept in memory: this stand-in writes no save file).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using UnityEngine;

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance { get; private set; }

    public int gameVersionNum = 1;
    public PlayerControllerB localPlayerController;
    public readonly Dictionary<string, string> saveData = new Dictionary<string, string>();

    private void Awake() { Instance = this; }
    private void OnDestroy() { if (Instance == this) Instance = null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveGame()
    {
        SaveGameValues();
        SaveItemsInShip();
        SaveLocalPlayerValues();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveGameValues()
    {
        var sor = StartOfRound.Instance;
        var tod = TimeOfDay.Instance;
        saveData["CurrentPlanetID"] = sor.currentLevelID.ToString();
        saveData["Stats_DaysSpent"] = sor.gameStats.daysSpent.ToString();
        saveData["ProfitQuota"] = tod.profitQuota.ToString();
        saveData["QuotaFulfilled"] = tod.quotaFulfilled.ToString();
        saveData["QuotasPassed"] = tod.timesFulfilledQuota.ToString();
        saveData["DeadlineTime"] = tod.daysUntilDeadline.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveItemsInShip()
    {
        var values = new List<string>();
        foreach (var g in StartOfRound.Instance.elevatorTransform.GetComponentsInChildren<GrabbableObject>())
            values.Add(g.itemProperties.itemName + ":" + g.scrapValue);
        saveData["ShipItems"] = string.Join(",", values);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveLocalPlayerValues()
    {
        if (localPlayerController != null) saveData["PlayerName"] = localPlayerController.playerUsername;
    }
}
