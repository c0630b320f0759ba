// Stand-in for the SizeScaling mod: the state it publishes for other mods to read (plain state,
// set with the host's `set`) and its words for a dungeon size.
namespace SizeScaling
{
    public static class ScalingState
    {
        public static bool Valid;
        public static int LevelId = -1;
        public static float Size, RefSize;
        public static float ScrapCount = 1f, ScrapValue = 1f, InsidePower = 1f, OutsidePower = 1f, Traps = 1f, SpawnRate = 1f;
        public static string Note;
        public static int Serial;
    }

    public static class RealSize
    {
        /// <summary>The size against the moon's usual one, in words.</summary>
        public static string Describe(float size)
        {
            string word = size < 0.8f ? "Cramped" : size < 1.2f ? "Usual size" : size < 2f ? "Roomy" : "Sprawling";
            return word + " (" + size.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " of usual)";
        }
    }
}
