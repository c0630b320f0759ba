/*
 * IntEntry is one interior with merged rarity. IntView is Build's result, where -1 marks
 * PickedChance and Size as unknown.
 */
using System.Collections.Generic;

namespace PerfWatcher.DayInfo {
    internal sealed class IntEntry { public string Name; public int Rarity; }
    internal sealed class IntView {
        public bool Available, Generated, NotInLll;
        public List<IntEntry> List;
        public int Total;
        public string Picked;
        public double PickedChance = -1;
        public float Size = -1;
    }
}
