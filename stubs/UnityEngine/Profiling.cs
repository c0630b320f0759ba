// Stand-in for the Unity engine: profiler counters (Unity.Profiling.ProfilerRecorder) and memory queries
// (UnityEngine.Profiling.Profiler). Memory values are measured; render counters count the stand-in's own draws.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace Unity.Profiling
{
    public readonly struct ProfilerCategory
    {
        readonly string m_name;
        public ProfilerCategory(string categoryName) { m_name = categoryName; }
        public static ProfilerCategory Render => new ProfilerCategory("Render");
        public static ProfilerCategory Memory => new ProfilerCategory("Memory");
        public override string ToString() => m_name;
    }

    [Flags]
    public enum ProfilerRecorderOptions
    {
        StartImmediately = 1,
        WrapAroundWhenCapacityReached = 8, SumAllSamplesInFrame = 16,
        Default = StartImmediately | WrapAroundWhenCapacityReached | SumAllSamplesInFrame
    }

    // A handle on one of the engine's counters; LastValue is the value of the last completed frame.
    public struct ProfilerRecorder : IDisposable
    {
        int m_counter, m_handle;
        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default)
        {
            var r = new ProfilerRecorder(category, statName, capacity, options);
            if ((options & ProfilerRecorderOptions.StartImmediately) == 0 && r.Valid) r.Start();
            return r;
        }
        /// <summary>
        /// The capacity argument and every option except StartImmediately are ignored, so
        /// WrapAroundWhenCapacityReached and SumAllSamplesInFrame change nothing here, unlike
        /// Unity, which keeps up to capacity samples and applies those options.
        /// </summary>
        public ProfilerRecorder(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default)
        {
            m_counter = Counters.Find(statName);
            m_handle = m_counter > 0 ? Counters.Open(m_counter, (options & ProfilerRecorderOptions.StartImmediately) != 0) : 0;
        }

        public bool Valid => m_handle != 0 && Counters.IsOpen(m_handle);
        public void Start() { if (Valid) Counters.SetRunning(m_handle, true); }
        public long LastValue => Valid ? Counters.Last(m_handle) : throw new InvalidOperationException("The ProfilerRecorder is not valid");
        public void Dispose() { if (m_handle != 0) Counters.Close(m_handle); m_handle = 0; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        /// <summary>
        /// This returns the process working set, unlike Unity, which reports only the memory its
        /// own allocators have handed out.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => Environment.WorkingSet;
    }
}

namespace UnityEngine.StandIn
{
    // The engine's counters. Each frame Begin/End compute the ones that have a running recorder.
    internal static class Counters
    {
        internal const int GcAlloc = 1, TotalMem = 2, Draws = 3, Batches = 4, SetPass = 5, Tris = 6, Verts = 7;
        static readonly string[] s_names = { null, "GC Allocated In Frame", "Total Used Memory", "Draw Calls Count", "Batches Count", "SetPass Calls Count", "Triangles Count", "Vertices Count" };
        static readonly long[] s_frame = new long[8];
        sealed class Rec { public int Counter; public bool Running; public long Last = long.MinValue; }
        static readonly Dictionary<int, Rec> s_recs = new Dictionary<int, Rec>();
        static int s_nextHandle;
        static long s_allocStart;

        internal static int Find(string name) { int i = Array.IndexOf(s_names, name); return i > 0 ? i : 0; }
        internal static int Open(int counter, bool running) { s_recs[++s_nextHandle] = new Rec { Counter = counter, Running = running }; return s_nextHandle; }
        internal static bool IsOpen(int h) => s_recs.ContainsKey(h);
        internal static void SetRunning(int h, bool on) { if (s_recs.TryGetValue(h, out var r)) r.Running = on; }
        internal static void Close(int h) => s_recs.Remove(h);
        internal static long Last(int h) => s_recs.TryGetValue(h, out var r) && r.Last != long.MinValue ? r.Last : 0;
        static long Render(int c) => c == Draws ? RenderStats.Draws : c == Batches ? RenderStats.Batches : c == SetPass ? RenderStats.SetPass : c == Tris ? RenderStats.Triangles : c == Verts ? RenderStats.Vertices : 0;

        internal static void BeginFrame()
        {
            RenderStats.Reset();
            s_allocStart = GC.GetAllocatedBytesForCurrentThread();
        }
        internal static void EndFrame()
        {
            long alloc = GC.GetAllocatedBytesForCurrentThread() - s_allocStart;
            bool wantMem = false;
            foreach (var r in s_recs.Values) if (r.Running && r.Counter == TotalMem) wantMem = true;
            s_frame[GcAlloc] = alloc;
            // "Total Used Memory" also reads the process working set, and only while a running
            // recorder watches it; otherwise it stays 0.
            s_frame[TotalMem] = wantMem ? Environment.WorkingSet : 0;
            for (int c = Draws; c <= Verts; c++) s_frame[c] = Render(c);
            foreach (var r in s_recs.Values) if (r.Running) r.Last = s_frame[r.Counter];
        }
    }
}
