/*
 * Builds a rich-text performance overlay and draws it with IMGUI. MaybeRefresh, throttled by the
 * configured update rate, rebuilds the top text in one shared StringBuilder: a header, the page
 * picked by Runner.Page, then any flash message. The summary page also builds the stutter text for
 * the bottom and asks for the frame-time graph texture. Draw acts only on Repaint: it re-measures
 * the text after each rebuild, scales by screen height, places the panel in the configured corner
 * and shows graph and bottom text only on page 0. Open, ForceRefresh and Flash zero the refresh
 * deadline, so the next MaybeRefresh rebuilds at once.
 */
using System;
using System.Text;
using UnityEngine;

namespace PerfWatcher
{
    sealed class Overlay
    {
        /// <summary>
        /// Header indexes this with Runner.Page, so Page must stay within 0..4; the switch sends 4,
        /// and anything past 3, to the network page.
        /// </summary>
        private static readonly string[] PageNames = { "Summary", "Mods", "Hotspots", "Scene", "Network" };

        /// <summary>
        /// Graph size in pixels; it also sets the smallest panel width whenever the graph is shown.
        /// </summary>
        private const int GraphW = 240, GraphH = 48;
        /// <summary>
        /// Frame times at or above this fill the whole 48-pixel height.
        /// </summary>
        private const float GraphMaxMs = 66.7f; // 15 fps
        /// <summary>
        /// HTML hex colours placed inside Unity rich-text color tags by C.
        /// </summary>
        private const string Green = "#7CFC7C", Amber = "#FFC04D", Red = "#FF5A5A", Dim = "#9A9A9A", Head = "#8FD3FF";

        private readonly Runner _r;
        private readonly StringBuilder _sb = new StringBuilder(4096);
        private readonly GUIContent _top = new GUIContent();
        private readonly GUIContent _bottom = new GUIContent();
        private bool _hasBottom;
        private bool _showGraph;
        private Vector2 _topSize, _bottomSize;
        /// <summary>
        /// Set after each rebuild so Draw calls CalcSize only then, not on every repaint.
        /// </summary>
        private bool _dirty = true;
        private GUIStyle _style;
        private Texture2D _bg;
        private Texture2D _graph;
        /// <summary>
        /// Reused pixel buffer, row-major with row 0 at the texture's bottom, so bars grow upward.
        /// </summary>
        private Color32[] _px;
        /// <summary>
        /// One frame-time value per graph column, filled by Frames.Columns over the last 10 s.
        /// </summary>
        private readonly float[] _cols = new float[GraphW];
        private double _nextRefresh;
        private string _flash;
        private double _flashUntil;

        private readonly Owner[] _top3 = new Owner[3];
        private readonly System.Collections.Generic.List<Owner> _owners = new System.Collections.Generic.List<Owner>();
        private readonly Bucket[] _hot = new Bucket[16];
        private readonly int[] _hotPh = new int[10];
        /// <summary>
        /// Compares b to a, so sorting puts the heaviest owner first.
        /// </summary>
        private static readonly Comparison<Owner> ByOwnerMs = delegate (Owner a, Owner b) { return b.LastSecMsPerFrame.CompareTo(a.LastSecMsPerFrame); };
        /// <summary>
        /// Marks phase groups FrameLine has already printed; it is cleared at the end of each call.
        /// </summary>
        private readonly bool[] _shownGroup = new bool[10];

        public Overlay(Runner r) { _r = r; }

        public void Open() { _nextRefresh = 0; }
        public void ForceRefresh() { _nextRefresh = 0; }
        /// <summary>
        /// The message stays for 3 s of runner time; it disappears at the first refresh after that.
        /// </summary>
        public void Flash(string s) { _flash = s; _flashUntil = _r.Now + 3; _nextRefresh = 0; }

        public void MaybeRefresh(double now)
        {
            if (now < _nextRefresh) return;
            // A rate of 4 gives a 0.25 s interval; 0 or negative rates clamp to 1, giving 1 s.
            _nextRefresh = now + 1.0 / Math.Max(1, Cfg.UpdatesPerSecond.Value);
            var s = _r.Frames;
            // Frame and rate statistics are recomputed before any page reads them.
            s.ComputeFrames(now, now, 5); s.ComputeRates(now);
            // Only Summary sets _hasBottom and _showGraph again, so the other pages show neither.
            _sb.Length = 0; _hasBottom = false; _showGraph = false;

            Header();
            switch (_r.Page)
            {
                case 0: Summary(now); break;
                case 1: Mods(); break;
                case 2: Hotspots(); break;
                case 3: SceneP(); break;
                default: NetP(); break;
            }

            if (_flash != null && now < _flashUntil) _sb.Append('\n').Append(C(Green, _flash));
            // Pages end lines with '\n'; trimming keeps a blank line out of the measured label.
            _top.text = _sb.ToString().TrimEnd('\n');
            // The graph texture is rebuilt only when Summary asked for it, at the refresh rate.
            if (_showGraph) UpdateGraph(now);
            _dirty = true;
        }

        private void Header()
        {
            _sb.Append(C(Head, "PerfWatcher")).Append("  ")
               .Append(_r.Page + 1).Append('/').Append(PageNames.Length).Append(' ').Append(PageNames[_r.Page])
               .Append(C(Dim, "   " + Keys.PageHint() + " page · " + Keys.SnapHint() + " snapshot")).Append('\n');
        }

        private void Summary(double now)
        {
            var s = _r.Frames;
            _sb.Append("FPS ").Append(C(FpsCol(s.Fps1s), s.Fps1s.ToString("0")))
               .Append("   frame ").Append(C(MsCol(s.AvgMs5s), s.AvgMs5s.ToString("0.00")))
               .Append(" ms").Append("  1% ").Append(C(MsCol(s.Low1Ms), s.Low1Ms.ToString("0.0")))
               .Append("  0.1% ").Append(C(MsCol(s.Low01Ms), s.Low01Ms.ToString("0.0")))
               .Append("  worst ").Append(C(MsCol(s.Worst5s), s.Worst5s.ToString("0.0"))).Append(C(Dim, "  (5 s)"))
               .Append('\n');
            // The per-group frame breakdown appears only while engine phase timing is installed.
            if (Phases.Installed) FrameLine();

            // Stutter count colour: 0 is green, 1 to 4 amber, 5 or more red.
            _sb.Append("Stutters >").Append(Cfg.StutterThresholdMs.Value.ToString("0")).Append(" ms: ")
               .Append(C(s.Stutters60s == 0 ? Green : s.Stutters60s < 5 ? Amber : Red, s.Stutters60s.ToString()))
               .Append(" in 60 s");
            _sb.Append("   Heap ").Append(s.HeapMB.ToString("0")).Append(" MB  GC ").Append(s.Gc60s).Append("/60 s");
            // Working set is sampled on each summary refresh and shown only when positive; 3072 MB
            // prints as 3.00 GB.
            if (s.SampleWorkingSet() > 0)
                _sb.Append("  Process ").Append((s.WorkingSetMB / 1024.0).ToString("0.00")).Append(" GB");
            // A negative allocation rate hides the field; "~" marks an approximate rate.
            if (s.AllocMBps >= 0)
            {
                _sb.Append("  alloc ").Append(s.AllocApprox ? "~" : "").Append(s.AllocMBps.ToString("0.0")).Append(" MB/s");
            }
            if (s.UnityMemMB > 0)
                _sb.Append("  Unity ").Append((s.UnityMemMB / 1024.0).ToString("0.0")).Append(" GB");
            _sb.Append('\n');

            var mimic = MimicLink.ActivityLine();
            if (!string.IsNullOrEmpty(mimic)) _sb.Append(mimic).Append('\n');

            ModsLine();

            var l = _r.Logs;
            // Red at or above the configured spam rate, amber from 10 lines/s, green below that.
            _sb.Append("Log ").Append(C(l.LinesPerSec >= Cfg.LogSpamLinesPerSecond.Value ? Red : l.LinesPerSec >= 10 ? Amber : Green,
                                        l.LinesPerSec.ToString("0"))).Append(" lines/s");
            // The noisiest log source is named only when it logs at least one line per second.
            if (l.TopSource != null && l.TopSourceRate >= 1)
                _sb.Append("  top: ").Append(Trunc(l.TopSource, 24)).Append(' ').Append(l.TopSourceRate.ToString("0")).Append("/s");
            _sb.Append('\n');

            // The context line comes last in the top block, so it gets no newline.
            _sb.Append(C(Dim, _r.Ctx.Short()));

            _showGraph = Cfg.ShowGraph.Value;

            var st = _r.St;
            var bsb = new StringBuilder(256);
            // A stutter episode still in progress takes the place of the last finished one.
            if (st.Ep != null)
                bsb.Append(C(Amber, Cap(st.Ep.Name) + " in progress: "
                    + (now - st.Ep.Start).ToString("0.0") + " s, " + st.Ep.Long + " long frames, worst "
                    + st.Ep.WorstMs.ToString("0") + " ms")).Append('\n');
            else if (st.LastEpisode != null)
                bsb.Append(C(Dim, "Last: " + st.LastEpisode)).Append('\n');
            // At most five stutter rows: a pending stutter counts toward the limit, so with one
            // pending only four recent ones follow.
            if (st.Pending != null || st.Recent.Count > 0)
            {
                bsb.Append(C(Dim, "Recent stutters")).Append('\n');
                int shown = 0;
                if (st.Pending != null) { bsb.Append(C(Amber, Stutters.Describe(st.Pending))).Append('\n'); shown++; }
                foreach (var e in st.Recent)
                {
                    if (shown++ >= 5) break;
                    bsb.Append(Stutters.Describe(e)).Append('\n');
                }
            }
            _bottom.text = bsb.ToString().TrimEnd('\n');
            // The bottom block is drawn only when something was written to it.
            _hasBottom = bsb.Length > 0;
        }

        private void FrameLine()
        {
            _sb.Append("Frame ");
            int shown = 0;
            // Repeated selection of the largest unprinted group above 0.05 ms, up to 7 groups;
            // strict > lets the lower index win ties. With groups 0.2, 0.04 and 1.5 ms it prints
            // group 2 (1.5) and then group 0 (0.2), skipping group 1.
            for (int n = 0; n < 10 && shown < 7; n++)
            {
                int pick = -1; double pickSec = 0.05;
                for (int i = 0; i < 10; i++)
                {
                    double v = Phases.GroupLastSec[i];
                    if (v > pickSec && !_shownGroup[i]) { pickSec = v; pick = i; }
                }
                if (pick < 0) break;
                _shownGroup[pick] = true;
                shown++;
                _sb.Append(' ').Append(Phases.GroupNames[pick]).Append(' ')
                   .Append(C(PhaseCol(pickSec), pickSec.ToString("0.0")));
            }
            Array.Clear(_shownGroup, 0, _shownGroup.Length);
            _sb.Append(C(Dim, " ms")).Append('\n');
        }

        private void ModsLine()
        {
            _sb.Append("Mods: ");
            // Checked in order: timing switched off, timing failed, then warming up before any job
            // exists.
            if (!Cfg.PerModTiming.Value) { _sb.Append(C(Dim, "timing off in config")).Append('\n'); return; }
            if (ModTimer.Failed) { _sb.Append(C(Red, "timing disabled after errors")).Append('\n'); return; }
            if (ModTimer.WarmingUp && ModTimer.JobsTotal == 0)
            {
                _sb.Append(C(Amber, "scanning...")).Append('\n'); return;
            }
            _owners.Clear();
            // Only mod owners are ranked here; game and engine owners appear on the Mods page.
            foreach (var o in ModTimer.Owners) if (o.IsMod) _owners.Add(o);
            // The returned count is how many _top3 slots the loop below reads.
            int shown = ModTimer.Top(_owners, _top3, o => o.LastSecMsPerFrame, 0.005);
            if (shown == 0) _sb.Append(C(Green, "nothing measurable"));
            for (int i = 0; i < shown; i++)
            {
                if (i > 0) _sb.Append(" · ");
                _sb.Append(Trunc(_top3[i].Name, 22)).Append(' ')
                   .Append(C(ModCol(_top3[i].LastSecMsPerFrame), _top3[i].LastSecMsPerFrame.ToString("0.00")));
            }
            // While warming up, patch progress replaces the timing-cost figure.
            if (ModTimer.WarmingUp)
                _sb.Append(C(Amber, "  (warming up " + ModTimer.JobsApplied + "/" + ModTimer.JobsTotal + ")"));
            else
                _sb.Append(C(Dim, "  ms · cost " + ModTimer.OverheadMsPerFrame.ToString("0.00")));
            _sb.Append('\n');
        }

        private void Mods()
        {
            if (!Cfg.PerModTiming.Value) { _sb.Append(C(Dim, "Per-mod timing is off (PerModTiming in talvotor.perfwatcher.cfg)")); return; }
            if (ModTimer.Failed) { _sb.Append(C(Red, "Per-mod timing disabled after errors.")); return; }
            if (ModTimer.WarmingUp)
                _sb.Append(C(Amber, "Warming up: patched " + ModTimer.JobsApplied + " of " + ModTimer.JobsTotal + " methods")).Append('\n');

            // Frame time comes from the 1 s FPS: 50 fps gives 20 ms; 0 fps gives 0, which turns
            // percentages off.
            double fpsMs = _r.Frames.Fps1s > 0 ? 1000.0 / _r.Frames.Fps1s : 0;
            _sb.Append(C(Dim, Pad("owner", 26) + LPad("ms", 7) + LPad("%", 6) + LPad("calls/s", 9) + LPad("worst", 8))).Append('\n');
            _owners.Clear();
            foreach (var o in ModTimer.Owners)
                if (o.LastSecMsPerFrame > 0 || o.Worst10s > 0) _owners.Add(o);
            _owners.Sort(ByOwnerMs);
            int shown = 0, minor = 0; double sum = 0;
            foreach (var o in _owners)
            {
                // Every listed owner adds to the sum, hidden rows included, so the untimed
                // residual covers all timed code.
                sum += o.LastSecMsPerFrame;
                // Rows under 0.005 ms with a worst under 1 ms are folded into the minor count.
                if (o.LastSecMsPerFrame < 0.005 && o.Worst10s < 1.0) { minor++; continue; }
                // The table stops at 22 rows; the overflow is counted with the minor owners.
                if (shown >= 22) { minor++; continue; }
                shown++;
                // Brackets mark non-mod owners and a trailing * marks Partial ones.
                string name = (o.IsMod ? "" : "[") + Trunc(o.Name, 23) + (o.IsMod ? "" : "]") + (o.Partial ? "*" : "");
                double pct = fpsMs > 0 ? o.LastSecMsPerFrame / fpsMs * 100 : 0;
                // The worst value is coloured as three times its size, so a 10 ms worst is
                // coloured like a 30 ms frame, about 33 fps.
                _sb.Append(Pad(name, 26))
                   .Append(C(ModCol(o.LastSecMsPerFrame), LPad(o.LastSecMsPerFrame.ToString("0.00"), 7)))
                   .Append(LPad(pct.ToString("0.0"), 6))
                   .Append(LPad(o.LastSecCallsPerSec.ToString("0"), 9))
                   .Append(C(MsCol(o.Worst10s * 3.0), LPad(o.Worst10s.ToString("0.00"), 8)))
                   .Append('\n');
            }
            // Frame time left over after all timed owners, floored at 0: a 20 ms frame with 14.5
            // ms timed shows 5.50 ms and 27.5%.
            double residual = Math.Max(0, fpsMs - sum);
            _sb.Append(Pad("untimed (engine, render, wait)", 26))
               .Append(LPad(residual.ToString("0.00"), 7))
               .Append(LPad((fpsMs > 0 ? residual / fpsMs * 100 : 0).ToString("0.0"), 6))
               .Append('\n');
            int silent = 0;
            // A plugin counts as silent when it has no owner index or no applied patches.
            foreach (var o in ModTimer.AllPlugins) if (o.Index < 0 || o.Applied == 0) silent++;
            _sb.Append(C(Dim, minor + " more under 0.01 ms · " + silent + " plugins with nothing timed · [x] = game/engine · worst = slowest frame in 10 s")).Append('\n');
            _sb.Append(C(Dim, "timing cost ~" + ModTimer.OverheadMsPerFrame.ToString("0.00") + " ms/frame"
                + (ModTimer.PatchErrors > 0 ? " · " + ModTimer.PatchErrors + " methods couldn't be patched" : "")));
        }

        private void Hotspots()
        {
            _sb.Append(C(Dim, Pad("code", 46) + LPad("ms", 7) + LPad("worst", 8))).Append('\n');
            // Each bucket is ranked by last-second ms plus a fiftieth of its 10 s worst, so a 10
            // ms spike adds 0.2.
            int shown = ModTimer.Top(ModTimer.Buckets, _hot, b => b.LastSecMsPerFrame + b.Worst10s / 50.0, 0.002);
            for (int i = 0; i < shown; i++)
            {
                var b = _hot[i];
                _sb.Append(Pad(Trunc(b.Full, 45), 46))
                   .Append(C(ModCol(b.LastSecMsPerFrame), LPad(b.LastSecMsPerFrame.ToString("0.00"), 7)))
                   .Append(C(MsCol(b.Worst10s * 3.0), LPad(b.Worst10s.ToString("0.0"), 8)))
                   .Append('\n');
            }
            if (shown == 0) _sb.Append(C(Dim, ModTimer.WarmingUp ? "warming up..." : "nothing timed yet")).Append('\n');

            // Without phase timing the section ends here, showing the install error when there is
            // one.
            if (!Phases.Installed) { _sb.Append(C(Dim, "Engine phases off" + (Phases.Error != null ? ": " + Phases.Error : "")));
                return; }
            _sb.Append(C(Dim, "Engine steps (ms per frame, last second)")).Append('\n');
            // _hotPh receives indices into the Phases arrays; the loop reads as many as Top
            // returns.
            int shownPh = Phases.Top(Phases.LastSecMsPerFrame, _hotPh, 0.02);
            for (int i = 0; i < shownPh; i++)
            {
                int j = _hotPh[i];
                _sb.Append(Pad(Trunc(Phases.Names[j], 45), 46))
                   .Append(C(PhaseCol(Phases.LastSecMsPerFrame[j]), LPad(Phases.LastSecMsPerFrame[j].ToString("0.00"), 7)))
                   .Append('\n');
            }
        }

        private void SceneP()
        {
            var sc = _r.Scene;
            var fs = _r.Frames;
            // A negative enemy count hides the line, just as Row and RowL hide negative values.
            if (sc.EnemiesAlive >= 0)
                _sb.Append("Enemies ").Append(sc.EnemiesAlive).Append(sc.EnemyTypes.Length > 0 ? ": " + Trunc(sc.EnemyTypes, 90) : "").Append('\n');
            Row("NetworkObjects", sc.NetObjects); Row("  Grabbables", sc.Grabbables); Row("  scrap", sc.Scrap); _sb.Append('\n');
            Row("Rigidbodies", sc.Bodies); Row("  awake", sc.BodiesAwake);
            // Amber once any frame needed more than two physics steps.
            _sb.Append("  physics steps/frame ").Append(C(fs.FixedMaxPerFrame > 2 ? Amber : Green, fs.FixedPerFrame.ToString("0.00")))
               .Append(" (max ").Append(fs.FixedMaxPerFrame.ToString("0")).Append(")\n");
            Row("Lights", sc.Lights); Row("  shadow-casting", sc.ShadowLights); _sb.Append('\n');
            Row("Audio playing", sc.AudioPlaying); Row("  Particles playing", sc.Particles); Row("  Cameras", sc.Cameras); _sb.Append('\n');
            // Each render-statistics group appears only when at least one of its values is
            // non-negative.
            if (fs.DrawCalls >= 0 || fs.Batches >= 0 || fs.SetPass >= 0)
            {
                RowL("Draw calls", fs.DrawCalls); RowL("  Batches", fs.Batches); RowL("  SetPass", fs.SetPass); _sb.Append('\n');
            }
            if (fs.Tris >= 0 || fs.Verts >= 0)
            {
                RowL("Triangles", fs.Tris); RowL("  Vertices", fs.Verts); _sb.Append('\n');
            }
            _sb.Append(C(Dim, "counts refresh every 2 s; lights include ones culled off-screen"));
        }

        private void Row(string label, int v) { if (v >= 0) _sb.Append(label).Append(' ').Append(v).Append("  "); }
        private void RowL(string label, long v)
        {
            if (v < 0) return;
            _sb.Append(label).Append(' ');
            // Large counts are shortened: 1,234,567 prints 1.23M, 45,600 prints 45.6k and 999
            // prints 999.
            if (v >= 1000000) _sb.Append((v / 1e6).ToString("0.00")).Append('M');
            else if (v >= 1000) _sb.Append((v / 1000.0).ToString("0.0")).Append('k');
            else _sb.Append(v);
            _sb.Append("  ");
        }

        private void NetP()
        {
            var n = _r.Net; var ctx = _r.Ctx;
            if (!ctx.Multiplayer) { _sb.Append(C(Dim, "Not in a multiplayer game.")); return; }
            _sb.Append(ctx.Role).Append(" · ").Append(ctx.Players).Append(" players\n");
            // RTT rows wait until some positive RTT has been seen.
            if (n.RttEverNonZero)
            {
                // NetStats sets RttToHost only on clients, so a host shows per-client rows
                // instead.
                if (n.RttToHost >= 0) _sb.Append("RTT to host ").Append(C(RttCol(n.RttToHost), n.RttToHost.ToString("0"))).Append(" ms\n");
                foreach (var kv in n.ClientRtts)
                    _sb.Append("RTT ").Append(Trunc(kv.Key, 20)).Append(' ').Append(C(RttCol(kv.Value), kv.Value.ToString("0"))).Append(" ms\n");
            }
            if (n.Spawned >= 0)
                _sb.Append("Spawned NetworkObjects ").Append(n.Spawned)
                   .Append("  spawns ").Append(n.SpawnsPerSec.ToString("0.0")).Append("/s")
                   .Append("  despawns ").Append(n.DespawnsPerSec.ToString("0.0")).Append("/s\n");
            // The fix count appears only when NetSyncGuard was found at Start.
            if (n.NetSyncGuardInstalled)
                _sb.Append("NetSyncGuard fixes this session: ").Append(C(_r.Logs.NetSyncGuardFixes > 0 ? Amber : Green, _r.Logs.NetSyncGuardFixes.ToString())).Append('\n');
        }

        private void UpdateGraph(double now)
        {
            if (_graph == null)
            {
                _graph = new Texture2D(GraphW, GraphH, TextureFormat.RGBA32, false);
                _graph.filterMode = FilterMode.Point; _graph.wrapMode = TextureWrapMode.Clamp;
                // HideAndDontSave keeps the texture out of the hierarchy and out of scene saving
                // and unloading.
                _graph.hideFlags = HideFlags.HideAndDontSave;
                _px = new Color32[GraphW * GraphH];
            }
            _r.Frames.Columns(_cols, now, 10.0);

            var Clear = new Color32(0, 0, 0, 0);
            var RuleCol = new Color32(255, 255, 255, 40);
            var GreenC = new Color32(124, 252, 124, 220);
            var AmberC = new Color32(255, 192, 77, 230);
            var RedC = new Color32(255, 90, 90, 240);
            // Colour thresholds in ms: WarnFps 60 gives 16.7 ms and BadFps 30 gives 33.3 ms;
            // values below 1 are clamped to 1.
            float yWarn = 1000f / Math.Max(1, Cfg.WarnFps.Value), yBad = 1000f / Math.Max(1, Cfg.BadFps.Value);
            // These rows are fixed and don't follow WarnFps or BadFps: 16.7 / 66.7 × 48 gives 12
            // and 33.3 / 66.7 × 48 truncates to 23.
            int yWarnPx = 12, yBadPx = 23; // 60/30 fps at h=48

            for (int x = 0; x < GraphW; x++)
            {
                float ms = _cols[x];
                // Bar height is truncated, at least 1 pixel for any positive time and capped at
                // 48: 25 ms gives 17 px and 100 ms gives 48.
                int bar = ms <= 0 ? 0 : Math.Max(1, Math.Min(GraphH, (int)(ms / GraphMaxMs * GraphH)));
                var fill = ms <= yWarn ? GreenC : ms <= yBad ? AmberC : RedC;
                for (int y = 0; y < GraphH; y++)
                    _px[y * GraphW + x] = y < bar ? fill : (y == yWarnPx || y == yBadPx ? RuleCol : Clear);
            }
            _graph.SetPixels32(_px);
            // Uploads the pixels to the GPU; false skips mipmap generation.
            _graph.Apply(false);
        }

        private void EnsureStyle()
        {
            // Built on first draw, since GUI.skin is only usable inside OnGUI.
            if (_style != null) return;
            _style = new GUIStyle(GUI.skin.label);
            _style.richText = true; _style.wordWrap = false; _style.fontSize = 14;
            _style.alignment = TextAnchor.UpperLeft; _style.padding = new RectOffset(0, 0, 0, 0);
            // If font lookup throws, the style keeps the skin's default font.
            try
            {
                // First reachable OS font by family name, size already set.
                var font = Font.CreateDynamicFontFromOSFont(new[] { "Consolas", "Lucida Console", "Courier New" }, 14);
                if (font != null) _style.font = font;
            }
            catch { }
            _style.normal.textColor = Color.white;
            // A 1×1 black texture at 60% alpha, stretched as the panel background.
            _bg = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            _bg.hideFlags = HideFlags.HideAndDontSave;
            _bg.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.6f)); _bg.Apply();
        }

        public void Draw()
        {
            var e = Event.current;
            // Layout and input events are ignored; drawing and measuring happen only on Repaint.
            if (e == null || e.type != EventType.Repaint) return;
            EnsureStyle();
            if (_dirty)
            {
                _topSize = _style.CalcSize(_top);
                _bottomSize = _hasBottom ? _style.CalcSize(_bottom) : Vector2.zero;
                _dirty = false;
            }

            // The scale grows with screen height: Scale 1.0 at 1440 px tall gives 1.333, so layout
            // works in units where the screen is 1080 / Scale tall.
            float sf = Mathf.Clamp(Cfg.Scale.Value, 0.3f, 4f) * Screen.height / 1080f;
            if (sf <= 0.01f) sf = 1f;
            var prev = GUI.matrix;
            // Everything below is drawn in scaled units; prev is restored afterwards.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(sf, sf, 1));
            float scrW = Screen.width / sf, scrH = Screen.height / sf;

            bool graph = _showGraph && _graph != null && _r.Page == 0;
            // The width of the widest of the top text, graph and bottom text, plus 6 px padding on
            // each side.
            float panelW = Mathf.Max(_topSize.x, graph ? GraphW : 0, _bottomSize.x) + 12;
            // With a 200 px top, the graph and an 80 px bottom: 12 + 200 + 52 + 84 = 348.
            float panelH = 12 + _topSize.y + (graph ? GraphH + 4 : 0) + (_hasBottom && _r.Page == 0 ? 4 + _bottomSize.y : 0);
            var corner = Cfg.OverlayCorner.Value;
            // Right and bottom corners keep an 8-unit margin from the scaled screen edges.
            float x = (corner == Corner.TopRight || corner == Corner.BottomRight) ? scrW - panelW - 8 : 8;
            float y = (corner == Corner.BottomLeft || corner == Corner.BottomRight) ? scrH - panelH - 8 : 8;
            GUI.DrawTexture(new Rect(x, y, panelW, panelH), _bg);
            float ty = y + 6;
            // 4 units of slack keep IMGUI from clipping the measured text.
            GUI.Label(new Rect(x + 6, ty, _topSize.x + 4, _topSize.y), _top, _style); ty += _topSize.y;
            if (graph)
            {
                ty += 4;
                GUI.DrawTexture(new Rect(x + 6, ty, GraphW, GraphH), _graph); ty += GraphH;
            }
            if (_hasBottom && _r.Page == 0)
            {
                ty += 4;
                GUI.Label(new Rect(x + 6, ty, _bottomSize.x + 4, _bottomSize.y), _bottom, _style);
            }
            // Restoring the matrix keeps other OnGUI drawing unscaled.
            GUI.matrix = prev;
        }

        private static string C(string col, string s) { return "<color=" + col + ">" + s + "</color>"; }
        /// <summary>
        /// Green at or above WarnFps, amber at or above BadFps, otherwise red.
        /// </summary>
        private static string FpsCol(double fps) { return fps >= Cfg.WarnFps.Value ? Green : fps >= Cfg.BadFps.Value ? Amber : Red; }
        // A number's colour has to agree with the same number up in the header, so the mapping is
        // written once. A 5 s worst of 28 ms reads as about 36 fps.
        private static string MsCol(double ms) { return ms <= 0 ? Green : FpsCol(1000.0 / ms); }
        /// <summary>
        /// White below 1 ms, amber from 1 ms, red from 3 ms.
        /// </summary>
        private static string ModCol(double ms) { return ms >= 3 ? Red : ms >= 1 ? Amber : "#FFFFFF"; }
        private static string PhaseCol(double ms) { return ms >= 8 ? Red : ms >= 3 ? Amber : "#FFFFFF"; }
        private static string RttCol(double ms) { return ms >= 200 ? Red : ms >= 100 ? Amber : Green; }
        /// <summary>
        /// Uppercases the first character and turns underscores into spaces, so "scene_load"
        /// becomes "Scene load".
        /// </summary>
        private static string Cap(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            return char.ToUpperInvariant(s[0]) + s.Substring(1).Replace('_', ' ');
        }

        /// <summary>
        /// Longer strings keep n-1 characters plus "~", so the result is exactly n long; n must be
        /// at least 1.
        /// </summary>
        internal static string Trunc(string s, int n) { return s == null ? "" : (s.Length <= n ? s : s.Substring(0, n - 1) + "~"); }
        private static string Pad(string s, int n) { return s.Length >= n ? s : s + new string(' ', n - s.Length); }
        /// <summary>
        /// An over-wide value gets a leading space so adjacent columns stay apart.
        /// </summary>
        private static string LPad(string s, int n) { return s.Length >= n ? " " + s : new string(' ', n - s.Length) + s; }
    }
}
