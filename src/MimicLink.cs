using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx.Bootstrap;
using UnityEngine;

namespace PerfWatcher
{
    // Reads the read-only bridge MimicPlus.RadioState.
    //
    // Reflection, resolved once: PerfWatcher stays installable without the companion. Every
    // entry point is guarded and the link disables itself for the rest of the session after
    // three errors in a row, because a radio diagnostic that could stutter the same game it
    // reports on would defeat itself.
    internal static class MimicLink
    {
        static bool _looked, _dead;
        static PropertyInfo _avail, _short, _full, _activity, _job, _serial;
        static int _fails;

        static bool Ready()
        {
            if (_dead) return false;
            if (Cfg.DayShowMimic == null || !Cfg.DayShowMimic.Value) return false;
            if (!_looked)
            {
                // The lookup waits for the first 120 frames to pass.
                if (Time.frameCount < 120) return false;
                _looked = true;
                try
                {
                    Type rs = DayInfo.Refl.T("MimicPlus.RadioState");
                    // No reader: the link stays off for the session.
                    if (rs == null) { _dead = true; return false; }

                    FieldInfo apiField = rs.GetField("ApiVersion", BindingFlags.Public | BindingFlags.Static);
                    object apiVal = apiField == null ? null : apiField.IsLiteral ? apiField.GetRawConstantValue() : apiField.GetValue(null);
                    if (apiVal == null || Convert.ToInt32(apiVal) != 1) { _dead = true; return false; }

                    _avail = rs.GetProperty("Available", BindingFlags.Public | BindingFlags.Static);
                    // Optional: the link degrades to Available-only rather than going dead.
                    _short = rs.GetProperty("ShortLine", BindingFlags.Public | BindingFlags.Static);
                    _full = rs.GetProperty("FullLines", BindingFlags.Public | BindingFlags.Static);
                    _activity = rs.GetProperty("ActivityLine", BindingFlags.Public | BindingFlags.Static);
                    _job = rs.GetProperty("CurrentJob", BindingFlags.Public | BindingFlags.Static);
                    _serial = rs.GetProperty("JobSerial", BindingFlags.Public | BindingFlags.Static);
                    if (_avail == null) { _dead = true; return false; }
                }
                catch { _dead = true; return false; }
            }
            try { bool r = (bool)_avail.GetValue(null, null); _fails = 0; return r; }
            catch { Fail(); return false; }
        }

        // One read a quarter second. The gate is the serial, not the label — two back-to-back
        // jobs would otherwise read as one.
        const double PollStep = 0.25;
        const int MaxFrames = 30000;     // 2:05 at 240 FPS
        static int _lastSerial = -1;
        static string _curJob;
        static double _jobStart, _nextPoll;
        static readonly List<float> _ms = new List<float>(4096);

        static void Fail()
        {
            if (++_fails >= 3 && !_dead)
            {
                _dead = true;
                Plugin.Log.LogWarning("Mimic+ integration turned off for this session after 3 errors in a row");
            }
        }

        static object Read(PropertyInfo p)
        {
            if (p == null) return null;
            try { object v = p.GetValue(null, null); _fails = 0; return v; }
            catch { Fail(); return null; }
        }

        internal static string ShortLine() { return Ready() ? Read(_short) as string : null; }
        internal static string[] FullLines() { return Ready() ? Read(_full) as string[] : null; }
        internal static string ActivityLine() { return Ready() ? Read(_activity) as string : null; }
        internal static string CurrentJob() { return Ready() ? Read(_job) as string : null; }
        internal static int JobSerial() { return Ready() ? Read(_serial) is int i ? i : -1 : -1; }

        // Called from the main thread every frame. Frame times accumulate while a job label is
        // on screen; the label and serial are polled a quarter second at a time.
        internal static void Frame(double now, double frameMs)
        {
            if (_dead) return;
            if (_curJob != null && _ms.Count < MaxFrames) _ms.Add((float)frameMs);

            if (now < _nextPoll) return;
            _nextPoll = now + PollStep;
            string j = CurrentJob();
            int sn = JobSerial();
            // Older bridge: the label alone is the signal and back-to-back jobs stay conflated.
            bool onScreen = !string.IsNullOrEmpty(j);
            bool changed = onScreen && (_curJob == null || (sn >= 0 && sn != _lastSerial));
            if (_curJob != null && (!onScreen || changed)) End(now);
            if (changed) Start(now, j, sn);
            if (sn >= 0) _lastSerial = sn;
        }

        static void Start(double now, string job, int serial)
        {
            _curJob = job; _jobStart = now; _ms.Clear();
            var s = Runner.Session; if (s == null) return;
            // The wall-clock time is written alongside the session time.
            s.Write(s.J.Begin("mimicplus", now).S("ev", "job start").S("job", job)
                .I("serial", serial).S("clock", DateTime.Now.ToString("HH:mm:ss"))
                .End(), false);
        }

        static void End(double now)
        {
            string job = _curJob; _curJob = null;
            var s = Runner.Session;
            if (s == null) { _ms.Clear(); return; }
            Json j = s.J.Begin("mimicplus", now).S("ev", "job end").S("job", job)
                .N("dur", now - _jobStart).I("frames", _ms.Count);
            if (_ms.Count > 0)
            {
                double sum = 0, max = 0;
                foreach (float f in _ms) { sum += f; if (f > max) max = f; }
                _ms.Sort();
                double q = _ms[Math.Min(_ms.Count - 1, (int)Math.Ceiling(_ms.Count * 0.99) - 1)];
                j.N("avgMs", sum / _ms.Count).N("p99", q).N("max", max)
                    .N("fps", 1000.0 * _ms.Count / Math.Max(1, sum));
            }
            s.Write(j.End(), false);
            _ms.Clear();
        }

        internal static void Close(double now)
        {
            if (_curJob != null) End(now);
            _nextPoll = 0;
        }
    }
}
