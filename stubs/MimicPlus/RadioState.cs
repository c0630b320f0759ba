// Stand-in for the Mimic+ mod: the read-only bridge it publishes for other mods (version 1). Its radio
// lines are plain state set with the host's `set`; its one rule: each job put on screen gets a new serial.
namespace MimicPlus
{
    public static class RadioState
    {
        public const int ApiVersion = 1;

        public static bool Available { get; set; } = true;
        public static string ShortLine { get; set; }
        public static string[] FullLines { get; set; }
        public static string ActivityLine { get; set; }
        public static int JobSerial { get; private set; }

        static string _job;
        /// <summary>The job label on screen; null or empty when none. A new label is a new job.</summary>
        public static string CurrentJob
        {
            get => _job;
            set { if (!string.IsNullOrEmpty(value)) JobSerial++; _job = value; }
        }
    }
}
