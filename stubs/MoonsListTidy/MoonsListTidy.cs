// Stand-in for the MoonsListTidy mod: its HideFuture setting (a weather that changes later in the day shows
// only as it starts) and whether its list is waiting for the new day's forecast.
using BepInEx;
using BepInEx.Configuration;

namespace MoonsListTidy
{
    [BepInPlugin("MoonsListTidy", "MoonsListTidy", "1.0.0")]
    public sealed class Plugin : BaseUnityPlugin
    {
        public static ConfigEntry<bool> HideFuture;
        /// <summary>The new forecast has not come in yet (plain state).</summary>
        public static bool Pending;

        public static bool IsPending() => Pending;

        void Awake()
        {
            HideFuture = Config.Bind("General", "HideFuture", false, "Show a weather that changes during the day only as it starts.");
        }
    }
}
