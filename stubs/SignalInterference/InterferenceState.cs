// Stand-in for the SignalInterference mod: the state it publishes for other mods, plain state set with
// the host's `set`: the radio line on the moon and the routed moon's line in orbit.
namespace SignalInterference
{
    public static class InterferenceState
    {
        public static string ShortLine;
        public static string OrbitLine;
    }
}
