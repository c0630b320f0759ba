/*
 * Counts network object spawns and despawns and reports lever pulls by patching game methods
 * through one Harmony instance. Spawn and despawn methods get postfixes that bump the static
 * counters, which NetStats reads and zeroes on each roll. StartGame and LoadNewLevel get
 * first-priority prefixes that tell the runner's context a lever was pulled. Remove unpatches
 * everything and clears the instance, so Apply can run again.
 */
using System;
using BepInEx.Bootstrap;
using HarmonyLib;
using Unity.Netcode;

namespace PerfWatcher
{
    static class Hooks
    {
        public const string HarmonyId = "talvotor.perfwatcher.hooks";

        private static Harmony _h;
        public static int Spawns;
        public static int Despawns;

        public static void Apply()
        {
            if (_h != null) return;
            _h = new Harmony(HarmonyId);
            TryPatch(typeof(NetworkSpawnManager), "SpawnNetworkObjectLocallyCommon", "OnSpawn");
            TryPatch(typeof(NetworkSpawnManager), "OnDespawnObject", "OnDespawn");
            TryPatch(typeof(StartOfRound), "StartGame", "OnLever", true);
            TryPatch(typeof(RoundManager), "LoadNewLevel", "OnLever", true);
        }

        private static void TryPatch(Type t, string method, string patch, bool prefix = false)
        {
            try
            {
                var mi = AccessTools.Method(t, method);
                // A method missing from the loaded game is skipped without recording any error.
                if (mi == null) return;
                // Priority.First puts OnLever ahead of other prefixes on the same method.
                if (prefix) _h.Patch(mi, prefix: new HarmonyMethod(typeof(Hooks), patch) { priority = Priority.First });
                else _h.Patch(mi, postfix: new HarmonyMethod(typeof(Hooks), patch));
            }
            catch (Exception e)
            {
                Runner.Session?.PatchError(t.Name + "." + method, e.GetType().Name);
            }
        }

        public static void Remove()
        {
            if (_h == null) return;
            try { _h.UnpatchSelf(); } catch { }
            _h = null;
        }

        private static void OnSpawn() { Spawns++; }
        private static void OnDespawn() { Despawns++; }

        private static void OnLever()
        {
            try
            {
                var s = Runner.I;
                // Forwarded only while a runner exists and is on; the catch keeps a failure here
                // from reaching the patched game method.
                if (s != null && s.On) s.Ctx.LeverPulled();
            }
            catch { }
        }
    }
}
