// Stand-in for DunGen's DungeonFlow asset: which interior a generation builds (its name identifies it).
using UnityEngine;

namespace DunGen.Graph
{
    public class DungeonFlow : ScriptableObject
    {
        // Tiles on the main path at a length multiplier of 1, and branches off it.
        public int MainPathLength = 12;
        public int BranchCount = 6;
    }
}
