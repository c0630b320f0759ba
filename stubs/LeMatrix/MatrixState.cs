// Stand-in for the LeMatrix mod: the state it publishes for other mods, plain state set with the host's
// `set`: whether today's event was rolled, when it is planned (-1: not planned), how many things it
// changed and has still pending, and its last result.
namespace LeMatrix
{
    public static class MatrixState
    {
        public static bool Rolled;
        public static float PlannedAt = -1f;
        public static int Active;
        public static int Pending;
        public static string LastResult;
    }
}
