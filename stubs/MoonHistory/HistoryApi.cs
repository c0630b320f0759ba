// Stand-in for the MoonHistory mod: the API it publishes for other mods (version 1). The record's lines
// are plain state set with the host's `set`; its one rule: any change of the lines bumps Serial.
namespace MoonHistory
{
    public static class HistoryApi
    {
        public const int ApiVersion = 1;

        public static bool Available { get; set; } = true;
        public static int Serial { get; private set; }

        static string _short;
        static string[] _full;
        public static string ShortLine { get => _short; set { _short = value; Serial++; } }
        /// <summary>The first line is the header; lines starting with two spaces are details.</summary>
        public static string[] FullLines { get => _full; set { _full = value; Serial++; } }
    }
}
