/*
 * Holds an empty method the JIT won't inline, so calling it always costs one real call.
 */
using System.Runtime.CompilerServices;
using BepInEx;

namespace PerfWatcher
{
    internal static class Calib
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Empty() { }
    }
}
