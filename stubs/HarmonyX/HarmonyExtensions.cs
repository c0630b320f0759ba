// Stand-in for HarmonyX: the UnpatchSelf() extension the plug-in calls, handing on to Lib.Harmony.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        /// <summary>Removes every patch this Harmony instance applied.</summary>
        public static void UnpatchSelf(this Harmony h) => h.UnpatchAll(h.Id);
    }
}
