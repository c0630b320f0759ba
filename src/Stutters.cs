/*
 * Records frames longer than the configured threshold. AddFrame gets every frame: outside an
 * episode, long frames less than a second apart merge into one pending StutterEvent, and Flush
 * moves it into Recent (five newest) and writes a "stutter" JSON record. Between BeginEpisode and
 * EndEpisode, every frame instead adds to the Episode's totals: per-bucket, phase and group times,
 * events, the worst frame's breakdown and up to twelve frames over 250 ms. The episode then closes
 * at its EndAfter deadline or after 180 s, writing one "episode" record. The scratch arrays are
 * shared across calls, so results are copied out before the next call.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PerfWatcher {
    /// A frame long enough to feel, with the breakdown (worst first) we want to keep while the log
    /// ring is rolling.
    internal sealed class StutterEvent {
        /// <summary>
        /// Start and End are the times of the first and last merged frame. Top and Ph match the
        /// sizes of the scratch arrays _top and _ph, and TopN and PhN say how many slots are
        /// filled.
        /// </summary>
        public double Start, End; public string Clock;
        public int Count;
        public double WorstMs, UntimedMs, FirstMs;
        public readonly string[] Top = new string[6]; public readonly double[] TopMs = new double[6]; public int TopN;
        public readonly string[] Ph = new string[4]; public readonly double[] PhMs = new double[4]; public int PhN;
        /// <summary>
        /// -1 means no garbage collection was seen on the worst frame.
        /// </summary>
        public int GcGen = -1;
        public readonly List<string> Events = new List<string>();
        public readonly List<string> Samples = new List<string>();
        public int LogLines;
        public string Mimic;
    }

    internal sealed class Episode {
        public string Name, Clock;
        /// <summary>
        /// EndAfter starts at MaxValue, meaning no deadline until EndEpisodeAfter sets one.
        /// </summary>
        public double Start, EndAfter = double.MaxValue;
        public int Frames, Long, Gcs, Logs;
        public double TotalMs, FrozenMs, WorstMs, TimedMs;
        /// <summary>
        /// Bucket is indexed by Bucket.Index. Used lists each bucket once, in the order it first
        /// gained time, so EndEpisode walks only those.
        /// </summary>
        public readonly double[] Bucket = new double[ModTimer.MaxBuckets];
        public readonly List<Bucket> Used = new List<Bucket>();
        public readonly double[] Phase = new double[Phases.Max], Group = new double[10];
        public readonly List<string> Events = new List<string>();
        public string Gen;
        public double WorstAt, WorstUntimed;
        public readonly string[] WTop = new string[6], WPh = new string[4];
        public readonly double[] WTopMs = new double[6], WPhMs = new double[4];
        public int WTopN, WPhN;
        public readonly List<string> Big = new List<string>();
    }

    internal sealed class Stutters {
        readonly Runner _r;
        public readonly List<StutterEvent> Recent = new List<StutterEvent>();   // newest first
        public StutterEvent Pending;
        public Episode Ep;
        public string LastEpisode;
        public int SessionCount;

        /// <summary>
        /// Scratch buffers filled by ModTimer.Top and Phases.Top. _epTop and _epPh are the larger
        /// ones used for episode totals.
        /// </summary>
        readonly Bucket[] _top = new Bucket[6];
        readonly int[] _ph = new int[4];
        readonly Bucket[] _epTop = new Bucket[12];
        readonly int[] _epPh = new int[8];

        public Stutters(Runner r) { _r = r; }

        /// Per-session reset.
        public void Reset() {
            // A pending stutter or open episode is dropped without being written.
            Recent.Clear(); Pending = null; Ep = null; SessionCount = 0; LastEpisode = null;
        }

        public void BeginEpisode(string name, double now) {
            // Closes any open episode and flushes the pending stutter, so neither carries over
            // into the new episode.
            if (Ep != null) EndEpisode(now);
            Flush();
            Ep = new Episode { Name = name, Start = now, Clock = DateTime.Now.ToString("HH:mm:ss") };
        }

        /// <summary>
        /// Closes the open episode the given number of seconds from now. A later call moves the
        /// deadline again.
        /// </summary>
        public void EndEpisodeAfter(double now, double seconds) {
            // Example: called at 100 with 5 gives 105, and the first AddFrame at 105 or later
            // closes the episode. Does nothing without an episode.
            if (Ep != null) Ep.EndAfter = now + seconds;
        }

        public void AddFrame(double frameMs, double now, int gcGen, List<string> frameEvents, int logN,
                             List<string> samples, Context ctx) {
            // Strictly greater: a frame exactly at the threshold is not a stutter.
            bool stutter = frameMs > Cfg.StutterThresholdMs.Value;
            if (stutter) { SessionCount++; _r.Frames.AddStutterTime(now); }
            if (stutter && ctx.Generating) {
                ctx.GenStutters++;
                if (frameMs > ctx.GenWorst) ctx.GenWorst = frameMs;
            }

            var ep = Ep;
            if (ep != null) {
                ep.Frames++; ep.TotalMs += frameMs; ep.Logs += logN;
                ep.TimedMs += ModTimer.FrameTimedMs;
                if (gcGen >= 0) ep.Gcs++;
                if (stutter) {
                    ep.Long++; ep.FrozenMs += frameMs;
                    bool worstSoFar = frameMs > ep.WorstMs;
                    // The breakdown is computed only for a new worst frame or for a room-left
                    // frame over 250 ms, with cutoffs of 0.05 for buckets and 0.5 for phases.
                    if (worstSoFar || (frameMs > 250 && ep.Big.Count < 12)) {
                        int tn = ModTimer.Top(ModTimer.FrameTouched, _top, b => b.FrameMs, 0.05);
                        int pn = Phases.Installed ? Phases.Top(Phases.FrameMs, _ph, 0.5) : 0;
                        if (worstSoFar) {
                            // Untimed is frame time minus timed time, floored at 0. Example: a 300
                            // ms frame with 220 ms timed gives 80.
                            ep.WorstMs = frameMs; ep.WorstAt = now; ep.WorstUntimed = Math.Max(0, frameMs - ModTimer.FrameTimedMs);
                            ep.WTopN = tn; for (int i = 0; i < tn; i++) { ep.WTop[i] = _top[i].Full; ep.WTopMs[i] = _top[i].FrameMs; }
                            ep.WPhN = pn; for (int i = 0; i < pn; i++) { ep.WPh[i] = Phases.Names[_ph[i]]; ep.WPhMs[i] = Phases.FrameMs[_ph[i]]; }
                        }
                        // Each row is [time, ms, top bucket, its ms, top phase, its ms], with an
                        // empty name and 0 when none was found.
                        if (frameMs > 250 && ep.Big.Count < 12)
                            ep.Big.Add("[" + Json.N(now) + "," + Json.N(frameMs) + ",\"" + (tn > 0 ? Json.Esc(_top[0].Full) : "") + "\"," + Json.N(tn > 0 ? _top[0].FrameMs : 0) + ",\"" + (pn > 0 ? Json.Esc(Phases.Names[_ph[0]]) : "") + "\"," + Json.N(pn > 0 ? Phases.FrameMs[_ph[0]] : 0) + "]");
                    }
                }
                // A bucket is added to Used on the first frame it gets time. After that its total
                // is above zero, so it is never added twice.
                foreach (var b in ModTimer.FrameTouched) if (b.FrameMs > 0) {
                        if (ep.Bucket[b.Index] == 0) ep.Used.Add(b);
                        ep.Bucket[b.Index] += b.FrameMs;
                    }
                for (int i = 0; i < Phases.Count; i++) ep.Phase[i] += Phases.FrameMs[i];
                for (int i = 0; i < 10; i++) ep.Group[i] += Phases.GroupFrameMs[i];
                foreach (var e in frameEvents) if (!ep.Events.Contains(e)) ep.Events.Add(e);
                // Besides the deadline, an episode is cut off 180 s after it began. Episode frames
                // return here and never form stutter groups.
                if (now >= ep.EndAfter || now - ep.Start > 180) EndEpisode(now);
                return;
            }

            if (!stutter) return;

            // Long frames less than a second apart are one stutter, keyed by the worst frame.
            var p = Pending;
            // Example: long frames at 10.0 and 10.8 merge (Count 2, End 10.8). One at 12.0 is 1.2
            // s after End, so the group is flushed and a new one starts.
            if (p != null && now - p.End <= 1.0) {
                p.Count++; p.End = now;
                foreach (var e in frameEvents) if (!p.Events.Contains(e)) p.Events.Add(e);
                p.LogLines += logN;
                // A frame no worse than the current worst only extends the group, and the
                // breakdown stays that of the worst frame.
                if (frameMs <= p.WorstMs) return;
            } else {
                Flush();
                p = Pending = new StutterEvent { Start = now, End = now, Count = 1, FirstMs = frameMs, Clock = DateTime.Now.ToString("HH:mm:ss") };
                p.Events.AddRange(frameEvents); p.LogLines = logN;
            }
            var m = MimicLink.CurrentJob();
            // Overwritten only by a non-empty job, so an earlier value survives a later worst
            // frame that has none.
            if (!string.IsNullOrEmpty(m)) p.Mimic = m;
            p.WorstMs = frameMs; p.GcGen = gcGen; p.UntimedMs = Math.Max(0, frameMs - ModTimer.FrameTimedMs);
            p.TopN = ModTimer.Top(ModTimer.FrameTouched, _top, b => b.FrameMs, 0.05);
            for (int i = 0; i < p.TopN; i++) { p.Top[i] = _top[i].Full; p.TopMs[i] = _top[i].FrameMs; }
            p.PhN = Phases.Installed ? Phases.Top(Phases.FrameMs, _ph, 0.5) : 0;
            for (int i = 0; i < p.PhN; i++) { p.Ph[i] = Phases.Names[_ph[i]]; p.PhMs[i] = Phases.FrameMs[_ph[i]]; }
            p.Samples.Clear();
            // Keeps at most the first three samples of the worst frame.
            for (int i = 0; i < samples.Count && i < 3; i++) p.Samples.Add(samples[i]);
        }

        /// <summary>
        /// Adds an event to the pending stutter when it comes right after it.
        /// </summary>
        public void Attach(string ev, double now) {
            var p = Pending;
            // Example: with End at 10.8, an event at 10.95 attaches and one at 11.0 does not.
            if (p != null && now - p.End < 0.2 && !p.Events.Contains(ev)) p.Events.Add(ev);
        }

        public void Tick(double now) {
            // AddFrame flushes only when another long frame arrives, so this closes a group once 1
            // s passes with no new long frame.
            if (Pending != null && now - Pending.End > 1.0) Flush();
        }

        public void Flush() {
            var p = Pending;
            if (p == null) return;
            Pending = null;
            Recent.Insert(0, p);
            // Recent is newest first and trimmed to five.
            if (Recent.Count > 5) Recent.RemoveAt(Recent.Count - 1);
            var s = Runner.Session;
            // Without a session the stutter stays in Recent but is not written.
            if (s == null) return;
            var j = s.J.Begin("stutter", p.Start).S("clock", p.Clock)
                   .N("ms", p.WorstMs).I("n", p.Count);
            // Example: Start 10.0, End 10.8 and FirstMs 120 give 800 + 120 = 920.
            if (p.Count > 1) j.N("spanMs", (p.End - p.Start) * 1000 + p.FirstMs);
            j.Arr("top");
            for (int i = 0; i < p.TopN; i++) j.ItemPair(p.Top[i], p.TopMs[i]);
            j.EndArr();
            j.N("untimed", p.UntimedMs);
            if (p.PhN > 0) { j.Arr("phase"); for (int i = 0; i < p.PhN; i++) j.ItemPair(p.Ph[i], p.PhMs[i]); j.EndArr(); }
            if (p.GcGen >= 0) j.I("gc", p.GcGen);
            if (p.Events.Count > 0) { j.Arr("ev"); foreach (var e in p.Events) j.ItemS(e); j.EndArr(); }
            j.I("logs", p.LogLines);
            if (!string.IsNullOrEmpty(p.Mimic)) j.S("mimicplus", p.Mimic);
            if (p.Samples.Count > 0) { j.Arr("log"); foreach (var m in p.Samples) j.ItemS(m); j.EndArr(); }
            s.Write(j.End(), false);
        }

        public void EndEpisode(double now) {
            var ep = Ep;
            if (ep == null) return;
            Ep = null;
            // Set before the session check, so the summary text exists even when nothing is
            // written.
            LastEpisode = ep.Name + " " + (now - ep.Start).ToString("0.0") + " s, " + ep.Long + " long frames, frozen " + (ep.FrozenMs / 1000).ToString("0.0") + " s, worst " + ep.WorstMs.ToString("0") + " ms";
            var s = Runner.Session; if (s == null) return;
            var j = s.J.Begin("episode", ep.Start).S("name", ep.Name).S("clock", ep.Clock)
                   .N("dur", now - ep.Start).I("frames", ep.Frames).I("long", ep.Long).N("frozenMs", ep.FrozenMs)
                   .N("worst", ep.WorstMs).N("totalMs", ep.TotalMs).N("timedMs", ep.TimedMs).I("gc", ep.Gcs).I("logs", ep.Logs);
            var totals = ep.Bucket;
            // Ranks buckets by their episode totals with a cutoff of 1.0 into _epTop.
            int n = ModTimer.Top(ep.Used, _epTop, b => totals[b.Index], 1.0);
            j.Arr("top"); for (int i = 0; i < n; i++) j.ItemPair(_epTop[i].Full, totals[_epTop[i].Index]); j.EndArr();
            var owners = new Dictionary<string, double>();
            // Totals are summed per owner name. At most eight owners with 1 or more are written,
            // largest first.
            foreach (var b in ep.Used) { owners.TryGetValue(b.Owner.Name, out double cur); owners[b.Owner.Name] = cur + totals[b.Index]; }
            var ow = new List<KeyValuePair<string, double>>(owners);
            ow.Sort((a, b) => b.Value.CompareTo(a.Value));
            j.Arr("owners");
            for (int i = 0; i < ow.Count && i < 8; i++) if (ow[i].Value >= 1) j.ItemPair(ow[i].Key, ow[i].Value);
            j.EndArr();
            if (Phases.Installed) {
                int pn = Phases.Top(ep.Phase, _epPh, 5.0);
                j.Arr("phase"); for (int i = 0; i < pn; i++) j.ItemPair(Phases.Names[_epPh[i]], ep.Phase[_epPh[i]]); j.EndArr();
                j.Obj("groups"); for (int i = 0; i < 10; i++) if (ep.Group[i] >= 1) j.N(Phases.GroupNames[i], ep.Group[i]); j.EndObj();
            }
            if (ep.Events.Count > 0) { j.Arr("ev"); foreach (var e in ep.Events) j.ItemS(e); j.EndArr(); }
            // Gen is written as raw JSON, unchanged.
            if (ep.Gen != null) j.Raw("gen", ep.Gen);
            // Present only if at least one stutter frame set a worst.
            if (ep.WorstMs > 0) {
                j.Obj("worstFrame").N("ts", ep.WorstAt).N("ms", ep.WorstMs).N("untimed", ep.WorstUntimed);
                j.Arr("top"); for (int i = 0; i < ep.WTopN; i++) j.ItemPair(ep.WTop[i], ep.WTopMs[i]); j.EndArr();
                j.Arr("phase"); for (int i = 0; i < ep.WPhN; i++) j.ItemPair(ep.WPh[i], ep.WPhMs[i]); j.EndArr();
                j.EndObj();
            }
            if (ep.Big.Count > 0) { j.Arr("big"); foreach (var b in ep.Big) j.ItemRaw(b); j.EndArr(); }
            s.Write(j.End(), false);
        }

        /// <summary>
        /// One overlay line. Example: WorstMs 312.4 with Count 3 starts with the clock, then "312
        /// ms x3", followed by the top bucket, the top phase, the GC generation and the first event
        /// when present.
        /// </summary>
        public static string Describe(StutterEvent e) {
            var sb = new StringBuilder(110);
            sb.Append(e.Clock).Append("  ").Append(e.WorstMs.ToString("0")).Append(" ms");
            if (e.Count > 1) sb.Append(" x").Append(e.Count);
            if (e.TopN > 0) sb.Append("  ").Append(Overlay.Trunc(e.Top[0], 30)).Append(' ').Append(e.TopMs[0].ToString("0.0"));
            if (e.PhN > 0) sb.Append("  [").Append(Overlay.Trunc(Short(e.Ph[0]), 26)).Append(' ').Append(e.PhMs[0].ToString("0")).Append(']');
            if (e.GcGen >= 0) sb.Append("  GC").Append(e.GcGen);
            if (e.Events.Count > 0) sb.Append("  ").Append(e.Events[0]);
            return sb.ToString();
        }

        /// <summary>
        /// Drops the text up to and including the first dot: "A.B.C" gives "B.C", and a name
        /// without a dot is unchanged.
        /// </summary>
        public static string Short(string phase) {
            int i = phase.IndexOf('.');
            return i < 0 ? phase : phase.Substring(i + 1);
        }
    }
}
