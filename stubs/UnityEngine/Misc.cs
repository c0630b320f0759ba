// Stand-in for the Unity engine: Time, Application, Screen, SystemInfo, QualitySettings and Debug.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    // Time is real: the clock is a Stopwatch started with the engine; the frame values are set by
    // TimeUpdate.WaitForLastPresentationAndUpdateTime and the fixed-step loop.
    public static class Time
    {
        internal static readonly Stopwatch s_clock = Stopwatch.StartNew();
        internal static bool s_inFixed;
        internal static double s_time, s_fixedTime;
        internal static float s_delta;
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => s_clock.Elapsed.TotalSeconds;
        public static int frameCount { get; internal set; }
        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
        public static float fixedTime => (float)s_fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        /// <summary>
        /// This is a fixed string here. Unity reports the version of the engine that is actually
        /// running.
        /// </summary>
        public static string unityVersion => "2022.3.9f1";
        public static int targetFrameRate { get; set; } = -1;
        internal static void Log(string msg, string stack, LogType type)
        {
            Console.Error.WriteLine("[Unity " + type + "] " + msg + (type == LogType.Exception ? "\n" + stack : ""));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
    }

    public enum FullScreenMode { FullScreenWindow }
    public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
        public override string ToString() => width + " x " + height + " @ " + refreshRateRatio.value + "Hz";
    }

    // The stand-in renders to no window: a fixed 1920x1080 surface at 60 Hz that the host may resize.
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
    }

    // Host values read from .NET and /proc; there is no GPU, so the graphics values are plain fixed ones.
    public static class SystemInfo
    {
        static string s_cpu;
        static int s_mem = -1;
        public static int processorCount => Environment.ProcessorCount;
        public static string operatingSystem => RuntimeInformation.OSDescription.Trim();
        public static string processorType => s_cpu ??= ReadCpu();
        public static int systemMemorySize { get { if (s_mem < 0) s_mem = ReadMem(); return s_mem; } }
        public static string graphicsDeviceName => "Stand-in software renderer";
        public static int graphicsMemorySize => 0;

        static string ReadCpu()
        {
            try
            {
                foreach (var l in File.ReadLines("/proc/cpuinfo"))
                    if (l.StartsWith("model name", StringComparison.Ordinal)) return l.Substring(l.IndexOf(':') + 1).Trim();
            }
            catch { }
            return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? RuntimeInformation.ProcessArchitecture.ToString();
        }
        // MB, as Unity reports it.
        static int ReadMem()
        {
            try
            {
                foreach (var l in File.ReadLines("/proc/meminfo"))
                    if (l.StartsWith("MemTotal:", StringComparison.Ordinal))
                        return (int)(long.Parse(l.Substring(9).Trim().Split(' ')[0]) / 1024);
            }
            catch { }
            return 0;
        }
    }

    public static class QualitySettings
    {
        static int s_level = 3;
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; }
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        /// <summary>
        /// applyExpensiveChanges is ignored here, and only the stored level changes. In Unity the
        /// argument decides whether costly settings such as anti-aliasing are applied at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            index = Mathf.Clamp(index, 0, names.Length - 1);
            if (index == s_level) return;
            s_level = index;
        }
        // Shadows are drawn from Medium up; the rendering step reads this.
        public static ShadowQuality shadows => s_level >= 2 ? ShadowQuality.All : ShadowQuality.Disable;
    }
    public enum ShadowQuality { Disable, All }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
