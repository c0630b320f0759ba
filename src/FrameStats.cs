using System;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Profiling;

namespace PerfWatcher
{
    // Everything about frame health, cheap enough to keep running at 144 fps.
    //
    // FPS comes from a ring buffer of frame deltas supplied by the caller.
    //
    // Unity counters (draw calls, batches, memory) are ProfilerRecorders.
    internal sealed class FrameStats
    {
        /// <summary>
        /// Cap also bounds every window: at 144 fps, 3600 frames cover only 25 s.
        /// </summary>
        public const int Cap = 3600; // a minute at 60 fps

        public readonly float[] Ms = new float[Cap];
        public readonly double[] At = new double[Cap];
        public int Head, Count;

        public double Fps1s, AvgMs5s, Low1Ms, Low01Ms, Worst5s, AvgFpsSession;
        // Live value plus since-launch peak. Working set is physical memory and catches growth that
        // heap metrics miss.
        public double HeapMB, UnityMemMB = -1, AllocMBps = -1, WorkingSetMB = -1, WorkingSetPeakMB = -1;
        private System.Diagnostics.Process _proc;
        /// <summary>
        /// Starts far in the past so the first call reads immediately.
        /// </summary>
        private float _wsAt = -10f;
        private bool _wsBroken;

        // Read at most once a second; disabled for good after the first failure.
        public double SampleWorkingSet()
        {
            if (_wsBroken) return -1;
            float now = Time.realtimeSinceStartup;
            if (now - _wsAt < 1f) return WorkingSetMB;
            _wsAt = now;
            try
            {
                _proc ??= System.Diagnostics.Process.GetCurrentProcess();
                _proc.Refresh();
                // Bytes to MiB: 1048576 bytes per MB.
                WorkingSetMB = _proc.WorkingSet64 / 1048576.0;
                if (WorkingSetMB > WorkingSetPeakMB) WorkingSetPeakMB = WorkingSetMB;
            }
            catch (Exception e)
            {
                _wsBroken = true;
                WorkingSetMB = -1;
                Plugin.Log.LogWarning("Process working set unavailable: " + e.Message);
            }
            return WorkingSetMB;
        }

        // Honest flags instead of guessed numbers: when a category is unavailable the overlay says
        // so and the log carries -1, so a quiet condition is never mistaken for a good one.
        public bool AllocApprox; // mono delta fallback only
        public int Gc60s, Stutters60s;
        public double FixedPerFrame, FixedMaxPerFrame;
        public long Frames;
        public double SessionWorst;
        // The highest generation collected in the last frame (-1 for none), and the number of
        // frames with a collection in the current interval.
        public int LastGcGen = -1;
        public int IntervalGcs;
        private readonly int[] _gcPrev = new int[3];
        private readonly double[] _gcTimes = new double[256];
        private int _gcHead, _gcCount;
        private readonly double[] _stTimes = new double[512];
        private int _stHead, _stCount;
        private readonly float[] _sort = new float[Cap];

        private ProfilerRecorder _rGcAlloc, _rTotalMem, _rDraw, _rBatch, _rSetPass, _rTris, _rVerts;
        private bool _recOn;
        private int _recFrames;
        // A recorder that has never produced a sample reports 0 exactly like a real zero. Only a
        // recorder seen with a non-zero value in the first frames is trusted; otherwise the
        // fallback path runs.
        private bool _vGcAlloc, _vTotalMem, _vDraw, _vBatch, _vSetPass, _vTris, _vVerts;
        // When recorders cannot answer, allocation comes from the thread's allocated bytes where
        // supported, else from the difference of the mono heap across an interval - always flagged.
        private double _allocSum;
        private long _threadAllocPrev, _monoPrev;
        private double _accTimeForAlloc;
        // FixedUpdate steps per frame.
        private double _fixedSum;
        private int _fixedMax, _fixedFrames;

        public void Start()
        {
            Head = 0; Count = 0; Frames = 0; SessionWorst = 0;
            _gcCount = 0; _stCount = 0;
            // Baseline counts, so collections made before Start are not reported on the first
            // frame.
            for (int g = 0; g < 3; g++) _gcPrev[g] = GC.CollectionCount(g);

            _recOn = true;
            _recFrames = 0;
            _rGcAlloc = Start(ProfilerCategory.Memory, "GC Allocated In Frame");
            _rTotalMem = Start(ProfilerCategory.Memory, "Total Used Memory");
            _rDraw = Start(ProfilerCategory.Render, "Draw Calls Count");
            _rBatch = Start(ProfilerCategory.Render, "Batches Count");
            _rSetPass = Start(ProfilerCategory.Render, "SetPass Calls Count");
            _rTris = Start(ProfilerCategory.Render, "Triangles Count");
            _rVerts = Start(ProfilerCategory.Render, "Vertices Count");
            _vGcAlloc = _vTotalMem = _vDraw = _vBatch = _vSetPass = _vTris = _vVerts = false;
            _allocSum = 0;
            _accTimeForAlloc = 0;
            _monoPrev = Profiler.GetMonoUsedSizeLong();
            try { _threadAllocPrev = ModTimer.AllocSupported ? GC.GetAllocatedBytesForCurrentThread() : 0; }
            catch { _threadAllocPrev = 0; }
        }

        private static ProfilerRecorder Start(ProfilerCategory c, string name)
        {
            // A failed start gives a default recorder, which is invalid, so Seen never trusts it.
            try { return ProfilerRecorder.StartNew(c, name, 1, ProfilerRecorderOptions.Default); }
            catch { return default; }
        }

        public void Stop()
        {
            _recOn = false;
            Dispose(ref _rGcAlloc);
            Dispose(ref _rTotalMem);
            Dispose(ref _rDraw);
            Dispose(ref _rBatch);
            Dispose(ref _rSetPass);
            Dispose(ref _rTris);
            Dispose(ref _rVerts);
        }

        private static void Dispose(ref ProfilerRecorder r)
        {
            try { if (r.Valid) r.Dispose(); }
            catch { }
            // Reset to default so a second Stop finds the recorder invalid and does nothing.
            r = default;
        }

        private static bool Seen(ref ProfilerRecorder r, bool already)
        {
            if (already) return true;
            try { return r.Valid && r.LastValue != 0; }
            catch { return false; }
        }

        private static long Last(ref ProfilerRecorder r)
        {
            try { return r.LastValue; } catch { return 0; }
        }

        public void AddFrame(float ms, double now, int fixedSteps)
        {
            Ms[Head] = ms;
            At[Head] = now;
            // Head is the next slot to write; the newest frame is at Head - 1.
            Head = (Head + 1) % Cap;
            if (Count < Cap) Count++;
            Frames++;
            if (ms > SessionWorst) SessionWorst = ms;
            _fixedSum += fixedSteps;
            if (fixedSteps > _fixedMax) _fixedMax = fixedSteps;
            _fixedFrames++;
            LastGcGen = -1;
            // Scanned from generation 2 down, so LastGcGen is the highest generation whose count
            // changed.
            for (int g = 2; g >= 0; g--)
            {
                int c = GC.CollectionCount(g);
                if (c != _gcPrev[g])
                {
                    if (LastGcGen < 0) LastGcGen = g;
                    _gcPrev[g] = c;
                }
            }
            // Counts frames with a collection, not collections; several generations in one frame
            // count once.
            if (LastGcGen >= 0) IntervalGcs++;
            if (LastGcGen >= 0)
            {
                _gcTimes[_gcHead] = now;
                // The ring holds 256 entries, so Gc60s cannot exceed 256.
                _gcHead = (_gcHead + 1) % _gcTimes.Length;
                if (_gcCount < _gcTimes.Length) _gcCount++;
            }

            if (!_recOn) return;
            _recFrames++;
            // Recorders are only checked for a first sample during the first 240 frames.
            if (_recFrames < 240)
            {
                _vGcAlloc = Seen(ref _rGcAlloc, _vGcAlloc);
                _vTotalMem = Seen(ref _rTotalMem, _vTotalMem);
                _vDraw = Seen(ref _rDraw, _vDraw);
                _vBatch = Seen(ref _rBatch, _vBatch);
                _vSetPass = Seen(ref _rSetPass, _vSetPass);
                _vTris = Seen(ref _rTris, _vTris);
                _vVerts = Seen(ref _rVerts, _vVerts);
            }

            // Only frames after the recorder is trusted add to the sum; the interval time below
            // still runs from the interval start.
            if (_vGcAlloc) _allocSum += Last(ref _rGcAlloc);
            _accTimeForAlloc += ms / 1000.0;
        }

        public void AddStutterTime(double now)
        {
            _stTimes[_stHead] = now;
            _stHead = (_stHead + 1) % _stTimes.Length;
            if (_stCount < _stTimes.Length) _stCount++;
        }

        private static int CountSince(double[] ring, int head, int count, double since)
        {
            int n = 0;
            for (int i = 0; i < count; i++)
            {
                // Walks newest to oldest and stops at the first older entry; this relies on times
                // being added in increasing order.
                int idx = (head - 1 - i + ring.Length) % ring.Length;
                if (ring[idx] >= since) n++; else break;
            }
            return n;
        }

        public void ComputeFrames(double now, double sessionSeconds, double window)
        {
            int n = 0;
            double sum = 0, worst = 0;
            int fpsN = 0;
            double fpsSum = 0;

            // Newest to oldest; the loop stops at the first frame older than the window.
            for (int i = 0; i < Count; i++)
            {
                int idx = (Head - 1 - i + Cap) % Cap;
                double age = now - At[idx];
                if (age > window) break;
                float ms = Ms[idx];
                _sort[n++] = ms;
                sum += ms;
                if (ms > worst) worst = ms;
                if (age <= 1.0)
                {
                    fpsN++;
                    fpsSum += ms;
                }
            }

            AvgMs5s = n > 0 ? sum / n : 0;
            // Frame count over summed frame time, e.g. 60 frames totalling 1000 ms give 60 fps.
            Fps1s = fpsSum > 0 ? fpsN * 1000.0 / fpsSum : 0;
            Worst5s = worst;

            if (n > 0)
            {
                Array.Sort(_sort, 0, n); // ascending frame time == descending fps
                // Percentile index in ascending frame times: with 300 frames, 1% low is index 297
                // and 0.1% low is index 299, the worst frame.
                Low1Ms = _sort[Math.Min(n - 1, (int)Math.Floor(n * 0.99))];
                Low01Ms = _sort[Math.Min(n - 1, (int)Math.Floor(n * 0.999))];
            }
            else
            {
                Low1Ms = 0;
                Low01Ms = 0;
            }

            // Frames counts every frame since Start, not just those still in the ring.
            AvgFpsSession = sessionSeconds > 0 ? Frames / sessionSeconds : 0;
        }

        public void ComputeRates(double now)
        {
            Gc60s = CountSince(_gcTimes, _gcHead, _gcCount, now - 60);
            Stutters60s = CountSince(_stTimes, _stHead, _stCount, now - 60);

            HeapMB = Profiler.GetMonoUsedSizeLong() / 1048576.0;
            if (_vTotalMem) UnityMemMB = Last(ref _rTotalMem) / 1048576.0;
            else
            {
                long t = Profiler.GetTotalAllocatedMemoryLong();
                UnityMemMB = t > 0 ? t / 1048576.0 : -1;
            }

            // Intervals shorter than 0.05 s keep accumulating so the division does not amplify
            // noise.
            if (_accTimeForAlloc > 0.05)
            {
                if (_vGcAlloc)
                {
                    AllocMBps = _allocSum / 1048576.0 / _accTimeForAlloc;
                    AllocApprox = false;
                }
                else if (ModTimer.AllocSupported)
                {
                    long cur = GC.GetAllocatedBytesForCurrentThread();
                    // A zero baseline is replaced by the current value, so the first interval
                    // reads zero instead of the thread's whole lifetime.
                    if (_threadAllocPrev == 0) _threadAllocPrev = cur;
                    AllocMBps = (cur - _threadAllocPrev) / 1048576.0 / _accTimeForAlloc;
                    _threadAllocPrev = cur;
                    AllocApprox = false;
                }
                else
                {
                    long cur = Profiler.GetMonoUsedSizeLong();
                    long delta = cur - _monoPrev;
                    _monoPrev = cur;
                    // A shrinking heap means a collection ran and says nothing about allocation,
                    // so the previous value is kept.
                    if (delta > 0)
                    {
                        AllocMBps = delta / 1048576.0 / _accTimeForAlloc;
                        AllocApprox = true;
                    }
                    else if (AllocMBps < 0) AllocMBps = -1;
                }
                _allocSum = 0;
                _accTimeForAlloc = 0;
            }

            if (_fixedFrames > 0)
            {
                FixedPerFrame = _fixedSum / _fixedFrames;
                FixedMaxPerFrame = _fixedMax;
            }
            // Reset on every call, so the figures always describe the interval since the last
            // call.
            _fixedSum = 0; _fixedMax = 0; _fixedFrames = 0;

            DrawCalls = _vDraw ? Last(ref _rDraw) : -1;
            Batches = _vBatch ? Last(ref _rBatch) : -1;
            SetPass = _vSetPass ? Last(ref _rSetPass) : -1;
            Tris = _vTris ? Last(ref _rTris) : -1;
            Verts = _vVerts ? Last(ref _rVerts) : -1;
        }

        public long DrawCalls = -1, Batches = -1, SetPass = -1, Tris = -1, Verts = -1;

        // Worst ms per column across the whole window, so a spike is never averaged away:
        // index 0 is the oldest column, the last is "now". The columns together span `seconds`.
        public void Columns(float[] cols, double now, double seconds)
        {
            Array.Clear(cols, 0, cols.Length);
            int n = cols.Length;
            for (int i = 0; i < Count; i++)
            {
                int idx = (Head - 1 - i + Cap) % Cap;
                double age = now - At[idx];
                if (age >= seconds) break;
                // Example: 60 columns over 5 s, a frame 0.1 s old gives 0.1 / 5 * 60 = 1.2,
                // truncated to 1, so column 58; age 0 lands in column 59.
                int col = n - 1 - (int)(age / seconds * n);
                if (col < 0) col = 0;
                if (Ms[idx] > cols[col]) cols[col] = Ms[idx];
            }
        }
    }
}
