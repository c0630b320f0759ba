using BepInEx.Logging;
using System;
using System.Collections.Generic;

namespace PerfWatcher
{
    // Counts what the game's BepInEx log receives, attributed by source name.
    //
    // Counters are written from the logging thread and read by the main thread once a second:
    // a race here costs a statistic, never the game. Locked anyway.
    internal sealed class LogCounter : ILogListener
    {
        readonly object _lk = new object();
        readonly Dictionary<string, Src> _src = new Dictionary<string, Src>();
        readonly string[] _frameSamples = new string[3];
        int _frameLines;
        int _frameSampleN;
        int _secTotal;

        public double LinesPerSec;
        public string TopSource;
        public double TopSourceRate;   // lines/sec of that source
        public int NetSyncGuardFixes;  // "Fixed an object" lines seen
        public long TotalLines;

        public void LogEvent(object sender, LogEventArgs e)
        {
            try
            {
                string src = e.Source != null ? e.Source.SourceName : "?";

                lock (_lk)
                {
                    Src s;
                    if (!_src.TryGetValue(src, out s)) _src[src] = s = new Src();
                    s.Sec++; s.Total++;
                    _secTotal++; _frameLines++; TotalLines++;

                    // Only build the line's text when something is going to keep it.
                    if (_frameSampleN >= _frameSamples.Length && s.Sample != null &&
                        s.Sec % 64 != 1 && src != "NetSyncGuard")
                        return;

                    string sm = Short(src, e.Data);
                    if (_frameSampleN < _frameSamples.Length) _frameSamples[_frameSampleN++] = sm;
                    if (s.Sample == null || s.Sec % 64 == 1) s.Sample = sm;
                    if (src == "NetSyncGuard" &&
                        sm.IndexOf("Fixed an object", StringComparison.Ordinal) >= 0)
                        NetSyncGuardFixes++;
                }
            }
            catch { /* logging must never throw back into the caller */ }
        }

        // The line's first row, shortened and tagged with its source.
        static string Short(string src, object data)
        {
            string s;
            try { s = data == null ? "" : data.ToString(); } catch { s = "?"; }
            int nl = s.IndexOf('\n'); if (nl >= 0) s = s.Substring(0, nl);
            if (s.Length > 110) s = s.Substring(0, 110) + "...";
            return "[" + src + "] " + s.TrimEnd('\r');
        }

        public int TakeFrame(List<string> samplesOut)
        {
            lock (_lk)
            {
                int n = _frameLines;
                if (samplesOut != null)
                    for (int i = 0; i < _frameSampleN; i++) samplesOut.Add(_frameSamples[i]);
                _frameLines = 0; _frameSampleN = 0;
                return n;
            }
        }

        public void RollSecond(double seconds, double now, int spamThreshold, Action<string, double, string, bool> spam)
        {
            lock (_lk)
            {
                if (seconds <= 0) seconds = 1;
                LinesPerSec = _secTotal / seconds; _secTotal = 0;
                TopSource = null; TopSourceRate = 0;

                foreach (var kv in _src)
                {
                    Src s = kv.Value;
                    double rate = s.Sec / seconds;
                    if (rate > TopSourceRate) { TopSourceRate = rate; TopSource = kv.Key; }

                    // Three seconds in a row over the threshold count as spam, reported at most
                    // once a minute per source.
                    if (rate >= spamThreshold)
                    {
                        s.Streak++;
                        if (s.Streak >= 3 && now - s.LastReport >= 60)
                        {
                            bool repeat = s.LastReport > -1e8;
                            s.LastReport = now;
                            if (spam != null) spam(kv.Key, rate, s.Sample, repeat);
                        }
                    }
                    else s.Streak = 0;
                    s.Sec = 0;
                }
            }
        }

        public void Dispose() { }    // nothing to release

        sealed class Src {
            public int Sec;
            public int Streak;
            public string Sample;     // first line of this source, refreshed every 64th line of a second
            public long Total;        // lifetime
            public double LastReport = -1e9;
        }
    }
}
