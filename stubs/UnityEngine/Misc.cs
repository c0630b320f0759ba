// Stand-in for the Unity engine: Time, Application, Screen, SystemInfo, QualitySettings, Debug and UnityEvents.
using System;
using System.Collections.Generic;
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
        internal static double s_time, s_unscaledTime, s_fixedTime, s_fixedUnscaledTime, s_levelLoadTime;
        internal static float s_delta, s_unscaledDelta, s_smooth;
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => s_clock.Elapsed.TotalSeconds;
        public static int frameCount { get; internal set; }
        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static double timeAsDouble => s_inFixed ? s_fixedTime : s_time;
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime => s_inFixed ? fixedUnscaledDeltaTime : s_unscaledDelta;
        public static float smoothDeltaTime => s_smooth;
        public static float fixedTime => (float)s_fixedTime;
        public static float fixedUnscaledTime => (float)s_fixedUnscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);
        public static bool inFixedTimeStep => s_inFixed;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static string unityVersion => "2022.3.9f1";
        public static bool isPlaying { get; internal set; } = true;
        public static bool isEditor => false;
        public static bool isBatchMode => false;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string dataPath => Path.Combine(Environment.CurrentDirectory, productName + "_Data");
        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
        public static RuntimePlatform platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => StandIn.Engine.Quit();
        internal static void RaiseQuitting() { try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void Log(string msg, string stack, LogType type)
        {
            var h = logMessageReceived; var ht = logMessageReceivedThreaded;
            if (h == null && ht == null) { Console.Error.WriteLine("[Unity " + type + "] " + msg + (type == LogType.Exception ? "\n" + stack : "")); return; }
            h?.Invoke(msg, stack, type);
            ht?.Invoke(msg, stack, type);
        }
    }
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        public static void LogException(Exception e, Object context) => LogException(e);
        public static bool isDebugBuild => false;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
        public int refreshRate => (int)Math.Round(refreshRateRatio.value);
        public override string ToString() => width + " x " + height + " @ " + refreshRateRatio.value + "Hz";
    }

    // The stand-in renders to no window: a fixed 1920x1080 surface at 60 Hz that the host may resize.
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 96f;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = Math.Max(1, w); height = Math.Max(1, h); fullScreenMode = mode; }
        public static void SetResolution(int w, int h, bool full) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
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
        public static string graphicsDeviceVendor => "None";
        public static int graphicsMemorySize => 0;
        public static string graphicsDeviceVersion => "None";
        public static string deviceModel => Environment.MachineName;
        public static string deviceUniqueIdentifier => Environment.MachineName;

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
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            index = Mathf.Clamp(index, 0, names.Length - 1);
            if (index == s_level) return;
            s_level = index;
            activeQualityLevelChanged?.Invoke(index, s_level);
        }
        public static event Action<int, int> activeQualityLevelChanged;
        // Shadows are drawn from Medium up; the rendering step reads this.
        public static ShadowQuality shadows => s_level >= 2 ? ShadowQuality.All : ShadowQuality.Disable;
    }
    public enum ShadowQuality { Disable, HardOnly, All }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke(T0 a) { foreach (var c in m_calls.ToArray()) c(a); }
    }
}
