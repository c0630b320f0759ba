// Stand-in for the MoonRotation mod: each day only some of the moons are in the autopilot's range.
// At the start of every day it draws which ones and publishes the counts in Rotation.
using System.Collections.Generic;
using BepInEx;

namespace MoonRotation
{
    public static class Rotation
    {
        public static int PickedCount, EligibleCount;
        public static string[] InRange = new string[0];

        // Moons with a day (not the Company) are eligible; one to all but one of them are picked.
        internal static void Roll(StartOfRound sor)
        {
            var eligible = new List<string>();
            foreach (var l in sor.levels) if (l.planetHasTime) eligible.Add(l.PlanetName);
            var rng = new System.Random(sor.gameStats.daysSpent * 7919 + eligible.Count);
            int picked = eligible.Count > 1 ? rng.Next(1, eligible.Count) : eligible.Count;
            for (int i = eligible.Count - 1; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                (eligible[i], eligible[j]) = (eligible[j], eligible[i]);
            }
            InRange = eligible.GetRange(0, picked).ToArray();
            PickedCount = picked;
            EligibleCount = eligible.Count;
        }
    }

    [BepInPlugin("MoonRotation", "MoonRotation", "1.0.2")]
    public class Plugin : BaseUnityPlugin
    {
        private StartOfRound _sor;
        private int _day = -1;

        // A new lobby or a new day draws the day's rotation.
        private void Update()
        {
            var sor = StartOfRound.Instance;
            if (sor == null || sor.levels.Length == 0 || (sor == _sor && sor.gameStats.daysSpent == _day)) return;
            _sor = sor;
            _day = sor.gameStats.daysSpent;
            Rotation.Roll(sor);
        }
    }
}
