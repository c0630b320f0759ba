/*
 * Runs a performance-monitoring session. Update polls hotkeys to start or stop a session, change
 * overlay pages and write snapshots, and it paces per-mod timing, scene sampling and RPC scans. A
 * coroutine runs after each rendered frame, measures the frame with Stopwatch, and feeds that time
 * to FrameStats, Stutters and the log counter. It also rolls per-second stats and writes periodic
 * "sum" records. TurnOn resets every counter, opens a SessionLog and installs listeners and hooks;
 * TurnOff writes the closing record and removes them. The day panel is polled, updated and drawn
 * whether or not a session is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

namespace PerfWatcher;

internal sealed class Runner : MonoBehaviour
{
    /// <summary>
    /// Null whenever no session is on, which is why OnSpam reaches it through a null-conditional
    /// call.
    /// </summary>
    internal static SessionLog Session;
    internal static Runner I;

    /// <summary>
    /// Milliseconds per Stopwatch tick. For example, a frequency of 10,000,000 gives 0.0001 ms per
    /// tick.
    /// </summary>
    static readonly double TickMs = 1000d / Stopwatch.Frequency;

    public readonly FrameStats Frames = new FrameStats();
    public readonly SceneStats Scene = new SceneStats();
    public readonly NetStats Net = new NetStats();
    public readonly DayInfo.DayPanel Day = new DayInfo.DayPanel();
    public bool On;
    public int Page;
    public const int Pages = 5;
    public Context Ctx;
    public Stutters St;
    public LogCounter Logs;
    public Overlay Ov;
    bool _dayHooked;
    /// <summary>
    /// Seconds since TurnOn: ticks are converted to milliseconds and then divided by 1000. It reads
    /// 0 while off.
    /// </summary>
    public double Now => On ? (Stopwatch.GetTimestamp() - _sessionStart) * TickMs / 1000d : 0;

    long _sessionStart;
    /// <summary>
    /// Zero means no end-of-frame timestamp has been taken yet, so the first frame after TurnOn
    /// only seeds it.
    /// </summary>
    long _lastEof;
    /// <summary>
    /// Incremented by FixedUpdate and cleared after each rendered frame, so it holds the physics
    /// steps that ran within that frame.
    /// </summary>
    int _fixedSteps;

    /// <summary>
    /// Frames and start time of the current one-second window used by the per-second roll in
    /// EndOfFrame.
    /// </summary>
    int _secFrames;
    double _secStart;
    double _summaryNext;
    double _warmStart;
    int _errors; bool _timingReported;

    // interval stats between summaries
    int _intFrames;
    /// <summary>
    /// These accumulate between two summaries and are cleared at the end of WriteSummary.
    /// </summary>
    double _intMs, _intWorst, _intStart;
    long _intLogs;
    double _nextRpcScan;

    /// <summary>
    /// Reused buffer that Logs.TakeFrame fills with the current frame's sample log lines.
    /// </summary>
    readonly List<string> _samples = new List<string>(3);

    /// <summary>
    /// Context, Stutters and Overlay are built once and reused by every session, while Logs and
    /// Session are recreated by each TurnOn.
    /// </summary>
    void Awake()
    {
        I = this;
        ModTimer.MarkMainThread();
        Ctx = new Context(this);
        St = new Stutters(this);
        Ov = new Overlay(this);
    }

    /// <summary>
    /// The coroutine lives as long as the component and skips its work while no session is on.
    /// </summary>
    void Start() => StartCoroutine(EndOfFrameLoop());

    void Update()
    {
        try
        {
            // Day hooks are installed once, after 120 frames, even with no session running. A
            // failure is logged and not retried, because the flag is already set.
            if (!_dayHooked && Time.frameCount > 120)
            {
                _dayHooked = true;
                try
                {
                    DayInfo.DayHooks.Install();
                }
                catch (Exception e)
                {
                    Plugin.Log.LogWarning("Day Info hooks failed: " + e.Message);
                }
            }
            switch (Keys.PollDay())
            {
                case KeyAction.DayToggle:
                    Day.Toggle();
                    break;
                case KeyAction.DayView:
                    Day.ToggleView();
                    break;
            }
            Day.Update();

            switch (Keys.Poll())
            {
                case KeyAction.Toggle:
                    if (On) TurnOff(); else TurnOn();
                    break;
                case KeyAction.Page:
                    if (On) NextPage();
                    break;
                case KeyAction.Snapshot:
                    if (On) { WriteSnapshot(); Ov.Flash("Snapshot written to " + Session.FileName); }
                    break;
            }

            // Step is skipped only while a session is on, a stutter episode is open and ModTimer
            // is still warming up. It gets 10 when there is no StartOfRound or the ship phase is
            // active, and 4 otherwise.
            if (!On || St.Ep == null || !ModTimer.WarmingUp)
            {
                if (On || ModTimer.AnyPatched)
                {
                    var sor = StartOfRound.Instance;
                    ModTimer.Step(On, sor == null || sor.inShipPhase ? 10d : 4d);
                }
            }

            if (!On) return;

            // Everything from here on runs only during a session.
            Day.LogTick(Now);

            // Once patching has settled, report who got patched.
            if (ModTimer.WarmingUp)
            {
                // While warming up, each frame is tagged in the frame events. The timing record is
                // written once per session after warmup ends, and only when per-mod timing is
                // enabled.
                Ctx.FrameEvents.Add("pw_warmup");
            }
            else if (!_timingReported && Cfg.PerModTiming.Value)
            {
                _timingReported = true;
                WriteTiming();
            }

            // Level counts are sampled only while page 3 is shown or within 2.5 s of the next
            // summary. Step takes one due category per frame, so all eight can refresh inside that
            // window. For example, with a 10 s interval, sampling starts at t = 7.5.
            bool needLvl = Page == 3 || Now >= _summaryNext - 2.5;
            Scene.Step(Now, needLvl);

            if (ModTimer.Active && Now >= _nextRpcScan)
            {
                // The scan runs at most once every 2 s, and only while ModTimer is active.
                _nextRpcScan = Now + 2.0;
                RpcWrap.Scan();
            }
            Ov.MaybeRefresh(Now);
        }
        catch (Exception e) { Error(e); }
    }

    void FixedUpdate()
    {
        if (On) _fixedSteps++;
    }

    void OnGUI()
    {
        // Separate try blocks keep an overlay failure from stopping the day panel from being
        // drawn.
        if (On)
            try { Ov.Draw(); }
            catch (Exception e) { Error(e); }
        if (Day.Open)
            try { Day.Draw(); }
            catch (Exception e) { Error(e); }
    }

    IEnumerator EndOfFrameLoop()
    {
        // One WaitForEndOfFrame is allocated and reused for every frame.
        var wait = new WaitForEndOfFrame();
        while (true)
        {
            yield return wait;
            if (!On) continue;
            try { EndOfFrame(); }
            catch (Exception e) { Error(e); }
        }
    }

    void Error(Exception e)
    {
        // Every error is counted, but only the first five per session are logged, because TurnOn
        // resets the count.
        _errors++;
        if (_errors <= 5) Plugin.Log.LogWarning("PerfWatcher internal error (" + _errors + "): " + e);
    }

    void NextPage()
    {
        // Advances cyclically and skips page 4 unless the game is multiplayer. The loop is bounded
        // by Pages, so it cannot spin. For example, in single player page 3 moves to page 0.
        for (int i = 0; i < Pages; i++)
        {
            Page = (Page + 1) % Pages;
            if (Page != 4 || Ctx.Multiplayer) break;
        }
        Ov.ForceRefresh();
    }

    /// <summary>
    /// The frame time is the gap between two consecutive end-of-frame timestamps, so it covers the
    /// whole frame, including rendering.
    /// </summary>
    void EndOfFrame()
    {
        long eof = Stopwatch.GetTimestamp();
        // The first frame after TurnOn yields no time, but it still closes the timer, phase, log
        // and context frames, so anything accumulated before it is dropped rather than charged to
        // a frame.
        if (_lastEof == 0)
        {
            _lastEof = eof;
            ModTimer.EndFrame();
            Phases.EndFrame();
            Logs.TakeFrame(null);
            Ctx.EndFrame();
            _fixedSteps = 0;
            return;
        }
        // The gap is in milliseconds.
        double dt = (eof - _lastEof) * TickMs;
        _lastEof = eof;
        ModTimer.EndFrame();
        Phases.EndFrame();

        _samples.Clear();
        int lines = Logs.TakeFrame(_samples);
        double t = Now;

        Frames.AddFrame((float)dt, t, _fixedSteps);
        _fixedSteps = 0;

        _intFrames++; _intMs += dt; _intLogs += lines;
        if (dt > _intWorst) _intWorst = dt;

        // Context is polled before Stutters reads it, so events found by the poll count for this
        // frame. EndFrame runs only after Stutters and MimicLink have used this frame's context.
        Ctx.Poll();
        St.AddFrame(dt, t, Frames.LastGcGen, Ctx.FrameEvents, lines, _samples, Ctx);
        St.Tick(t);

        MimicLink.Frame(t, dt);

        Ctx.EndFrame();

        _secFrames++;
        // A roll happens once at least 1 s has passed, with the real elapsed time. For example, 61
        // frames over 1.016 s. Because _secStart starts at 0, the first roll happens at t ≥ 1.
        double el = t - _secStart;
        if (el >= 1.0)
        {
            ModTimer.RollSecond(el, _secFrames);
            Phases.RollSecond(_secFrames);
            // Math.Max keeps the spam threshold at 1 line per second or more.
            Logs.RollSecond(el, t, Math.Max(1, Cfg.LogSpamLinesPerSecond.Value), OnSpam);
            Net.Roll(el, Ctx);
            _secFrames = 0;
            _secStart = t;
        }

        if (t >= _summaryNext)
        {
            // The next summary is scheduled from the actual t, not on a fixed grid, with a minimum
            // gap of 1 s.
            _summaryNext = t + Math.Max(1, Cfg.SummaryIntervalSeconds.Value);
            WriteSummary(t);
        }
    }

    // ---------- lifecycle ----------

    void TurnOn()
    {
        // Counters are reset before anything is installed, and WriteSessionStart runs after
        // Phases.Install so the record can report Phases.Installed and Phases.Error.
        On = true;
        _sessionStart = Stopwatch.GetTimestamp();
        _lastEof = 0;
        _secStart = 0; _secFrames = 0; _fixedSteps = 0;
        _errors = 0; _timingReported = false;
        // The first summary comes one interval after the start, and never sooner than 1 s.
        _summaryNext = Math.Max(1, Cfg.SummaryIntervalSeconds.Value);
        _intFrames = 0; _intMs = _intWorst = 0; _intLogs = 0; _intStart = 0;
        Page = 0;

        ModTimer.TestAlloc();
        Session = new SessionLog(this);
        Plugin.Log.LogInfo("PerfWatcher on, logging to BepInEx/PerfWatcher/" + Session.FileName);

        Frames.Start();
        Ctx.Start();
        Scene.Reset(); Scene.ClearPrev();
        Net.Start();
        St.Reset();
        ModTimer.ResetSession();
        Phases.ResetSession();
        if (Cfg.EnginePhases.Value) Phases.Install();

        // A fresh counter per session makes the line totals start from zero.
        Logs = new LogCounter();
        BepInEx.Logging.Logger.Listeners.Add(Logs);

        Hooks.Apply();
        _warmStart = 0;
        _nextRpcScan = 0;

        WriteSessionStart();
        Ov.Open();
    }

    void TurnOff()
    {
        // The closing records are written inside one try block, so a failure there still lets the
        // listener, hooks and timers be removed afterwards.
        try
        {
            St.Flush();
            St.EndEpisode(Now);
            MimicLink.Close(Now);
            WriteSessionEnd();
        }
        catch (Exception e) { Error(e); }

        try { BepInEx.Logging.Logger.Listeners.Remove(Logs); } catch { }
        Hooks.Remove();
        RpcWrap.Restore();
        ModTimer.Stop();
        Phases.Remove();
        Frames.Stop();
        Ctx.Stop();

        On = false;

        // Session can be null here, in which case "?" is logged as the file name.
        string file = Session != null ? Session.Close() : "?";
        Session = null;
        Plugin.Log.LogInfo("PerfWatcher off, wrote BepInEx/PerfWatcher/" + file);
    }

    void OnApplicationQuit()
    {
        // This does nothing once the session is off, so the call from OnDestroy after a quit
        // returns at once.
        if (!On) return;
        try { Ctx.FrameEvents.Add("quit"); TurnOff(); }
        catch { /* the game is already shutting down */ }
    }

    void OnDestroy() => OnApplicationQuit();

    // ---------- JSON ----------

    void WriteSessionStart()
    {
        // The session_start record is stamped with time 0.
        var j = Session.J.Begin("session_start", 0)
            .S("wall", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"))
            .S("pw", Plugin.Version);

        // Writes -1 when no GameNetworkManager exists; any exception skips the field.
        try { j.I("game", GameNetworkManager.Instance != null ? GameNetworkManager.Instance.gameVersionNum : -1); } catch { }
        j.S("unity", Application.unityVersion)
            .S("bepinex", typeof(Paths).Assembly.GetName().Version.ToString());

        j.Arr("plugins");
        foreach (PluginInfo p in Chainloader.PluginInfos.Values)
            j.ItemS(p.Metadata.Name + "@" + p.Metadata.Version);
        j.EndArr();

        // The object is closed even if a SystemInfo read throws, so the JSON stays balanced and
        // keeps the fields written before the failure.
        j.Obj("pc");
        try
        {
            j.S("cpu", SystemInfo.processorType)
                .I("cores", SystemInfo.processorCount)
                .S("gpu", SystemInfo.graphicsDeviceName)
                .I("vramMB", SystemInfo.graphicsMemorySize)
                .I("ramMB", SystemInfo.systemMemorySize)
                .S("os", SystemInfo.operatingSystem)
                .S("monitorHz", Screen.currentResolution.refreshRateRatio.value.ToString("0"))
                .S("quality", QualityName());
        }
        catch { }
        j.EndObj();

        j.Raw("settings", "{" + Context.SettingsString() + "}");

        j.Obj("ctx");
        Ctx.WriteJson(j);
        j.EndObj();

        // Scope is written as "off" when per-mod timing is disabled.
        j.S("scope", Cfg.PerModTiming.Value ? Cfg.Scope.Value.ToString() : "off")
            .B("phases", Phases.Installed)
            .N("stutterMs", Cfg.StutterThresholdMs.Value);

        if (Phases.Error != null) j.S("phasesError", Phases.Error);

        Session.Write(j.End(), false);
    }

    static string QualityName()
    {
        try
        {
            string[] names = QualitySettings.names;
            int i = QualitySettings.GetQualityLevel();
            // Falls back to the numeric level when it lies outside the names array, and to "?" on
            // any exception.
            return i >= 0 && i < names.Length ? names[i] : i.ToString();
        }
        catch { return "?"; }
    }

    void WriteTiming()
    {
        // applied sums the methods patched across owners, and patched counts the owners with at
        // least one. Because this runs right after warmup, Now serves as the warmup length.
        int applied = 0, patched = 0;
        foreach (Owner o in ModTimer.Owners)
        {
            applied += o.Applied;
            if (o.Applied > 0) patched++;
        }
        var j = Session.J.Begin("timing", Now)
            .B("on", ModTimer.Active)
            .I("owners", patched)
            .I("methods", ModTimer.JobsTotal)
            .I("errors", ModTimer.PatchErrors)
            .N("patchMsAvg", ModTimer.PatchMsAvg)
            .N("warmupS", Now)
            .N("biasUs", ModTimer.BiasMs * 1000)
            .N("callUs", ModTimer.OverheadMsPerCall * 1000)
            .I("phases", Phases.Installed ? Phases.Count : 0)
            .I("rpcHandlers", RpcWrap.Wrapped)
            .B("allocSupported", ModTimer.AllocSupported);
        if (RpcWrap.Error != null) j.S("rpcError", RpcWrap.Error);
        if (ModTimer.Failed) j.S("note", "per-mod timing disabled after errors");
        if (ModTimer.LastPatchError != null) j.S("lastError", ModTimer.LastPatchError);
        Session.Write(j.End(), false);
    }

    /// <summary>
    /// Reused buffers that cap the summary at six owners and six buckets.
    /// </summary>
    readonly Owner[] _topO = new Owner[6];
    readonly Bucket[] _topB = new Bucket[6];

    void WriteSummary(double t)
    {
        // Floor of 1 ms keeps the log rate finite. The frame window passed below is capped at 10
        // s and stops a microsecond short of dt, so the frame that closed the previous interval
        // is left out.
        double dt = Math.Max(0.001, t - _intStart);
        Frames.ComputeFrames(t, t, Math.Min(10, dt - 1e-6));
        Frames.ComputeRates(t);

        var j = Session.J.Begin("sum", t);
        // FPS comes from the interval's mean frame time. For example, 10,000 ms over 600 frames
        // gives 16.67 ms, which is 60 fps. The low percentiles are given as ms and inverted in the
        // same way.
        double avgMs = _intFrames > 0 ? _intMs / _intFrames : 0;
        j.N("fps", avgMs > 0 ? 1000.0 / avgMs : 0)
            .N("low1", Frames.Low1Ms > 0 ? 1000.0 / Frames.Low1Ms : 0)
            .N("low01", Frames.Low01Ms > 0 ? 1000.0 / Frames.Low01Ms : 0)
            .N("worst", _intWorst);
        j.N("heap", Frames.HeapMB).I("gc", Frames.IntervalGcs);
        if (Frames.SampleWorkingSet() > 0) j.N("ws", Frames.WorkingSetMB);
        // The GC count is per interval, so it is cleared once written.
        Frames.IntervalGcs = 0;
        // A negative allocation rate means none is available, and the field is then left out.
        if (Frames.AllocMBps >= 0)
        {
            j.N("alloc", Frames.AllocMBps);
            if (Frames.AllocApprox) j.B("allocEst", true);
        }
        // Logged lines per second over the interval.
        j.N("logs", _intLogs / dt);
        if (Cfg.PerModTiming.Value) j.N("calls", ModTimer.SecCallsPerFrame).N("cost", ModTimer.OverheadMsPerFrame);
        if (ModTimer.WarmingUp) j.B("warmup", true);

        if (_intFrames > 0)
        {
            if (Phases.Installed)
            {
                j.Obj("frame");
                // Ten phase groups; any group under 0.05 ms per frame is omitted, but every
                // group's counter is cleared.
                for (int g = 0; g < 10; g++)
                {
                    double msFrame = Phases.GroupInterval[g] / _intFrames;
                    if (msFrame >= 0.05) j.N(Phases.GroupNames[g], msFrame);
                    Phases.GroupInterval[g] = 0;
                }
                j.EndObj();
            }
            if (ModTimer.Owners.Count > 0)
            {
                // Per-frame cost is the TotalMs growth since the last summary divided by the
                // frames. For example, going from 100 to 120 ms over 400 frames is 0.05 ms. The
                // bases move up after writing.
                foreach (Owner o in ModTimer.Owners) o.FrameMsInterval = (o.TotalMs - o.IntervalBase) / _intFrames;
                foreach (Bucket b in ModTimer.Buckets) b.FrameMsInterval = (b.TotalMs - b.IntervalBase) / _intFrames;

                int n = ModTimer.Top(ModTimer.Owners, _topO, o => o.FrameMsInterval, 0.005);
                j.Arr("own");
                for (int i = 0; i < n; i++) j.ItemPair(_topO[i].Name, _topO[i].FrameMsInterval);
                j.EndArr();
                n = ModTimer.Top(ModTimer.Buckets, _topB, b => b.FrameMsInterval, 0.01);
                j.Arr("top");
                for (int i = 0; i < n; i++) j.ItemPair(_topB[i].Full, _topB[i].FrameMsInterval);
                j.EndArr();

                foreach (Owner o in ModTimer.Owners) o.IntervalBase = o.TotalMs;
                foreach (Bucket b in ModTimer.Buckets) b.IntervalBase = b.TotalMs;
            }
        }

        Scene.WriteChanged(j, false);
        if (Net.Available)
        {
            // A positive RTT to the host is preferred; otherwise the worst client RTT is used.
            if (Net.RttToHost > 0) j.N("rtt", Net.RttToHost);
            else if (Net.ClientRtts.Count > 0)
            {
                double worst = 0;
                foreach (KeyValuePair<string, double> kv in Net.ClientRtts) worst = Math.Max(worst, kv.Value);
                if (worst > 0) j.N("rtt", worst);
            }
        }
        j.Obj("ctx").S("moon", Ctx.Moon).S("int", Ctx.Interior).S("wx", Ctx.Weather).S("phase", Ctx.Phase).S("loc", Ctx.Location).I("pl", Ctx.Players).EndObj();

        Session.Write(j.End(), true);

        // Clearing the accumulators and moving _intStart to t begins the next interval.
        _intFrames = 0; _intMs = 0; _intWorst = 0; _intLogs = 0;
        _intStart = t;
    }

    readonly Owner[] _top10O = new Owner[10];
    readonly Bucket[] _top15B = new Bucket[15];
    readonly int[] _topPh = new int[8];

    void WriteSessionEnd()
    {
        double t = Now;
        // Average FPS over the whole session is the total frame count divided by the session
        // seconds.
        var j = Session.J.Begin("session_end", t)
            .N("dur", t)
            .I("frames", Frames.Frames)
            .N("fps", t > 0 ? Frames.Frames / t : 0)
            .I("stutters", St.SessionCount)
            .N("worst", Frames.SessionWorst)
            .I("logLines", Logs != null ? Logs.TotalLines : 0);
        if (Frames.SampleWorkingSet() > 0) j.N("ws", Frames.WorkingSetMB).N("wsPeak", Frames.WorkingSetPeakMB);

        // The floor of 1 prevents division by zero in the per-frame figures.
        long f = Math.Max(1, Frames.Frames);
        if (ModTimer.Owners.Count > 0)
        {
            // Only owners and buckets with at least 0.5 ms in total are listed. Each entry is the
            // name, total ms and ms per frame.
            int n = ModTimer.Top(ModTimer.Owners, _top10O, o => o.TotalMs, 0.5);
            j.Arr("own");
            for (int i = 0; i < n; i++)
                j.ItemRaw("[\"" + Json.Esc(_top10O[i].Name) + "\"," + Json.N(_top10O[i].TotalMs) + "," + Json.N(_top10O[i].TotalMs / f) + "]");
            j.EndArr();

            n = ModTimer.Top(ModTimer.Buckets, _top15B, b => b.TotalMs, 0.5);
            j.Arr("top");
            for (int i = 0; i < n; i++)
                j.ItemRaw("[\"" + Json.Esc(_top15B[i].Full) + "\"," + Json.N(_top15B[i].TotalMs) + "," + Json.N(_top15B[i].TotalMs / f) + "]");
            j.EndArr();

            j.N("timingCostMs", ModTimer.OverheadMsPerFrame);
        }

        if (Phases.Installed)
        {
            // Phases with at least 1 ms in total, written in the same three-field layout.
            int n = Phases.Top(Phases.TotalMs, _topPh, 1);
            j.Arr("phase");
            for (int i = 0; i < n; i++)
                j.ItemRaw("[\"" + Json.Esc(Phases.Names[_topPh[i]]) + "\"," + Json.N(Phases.TotalMs[_topPh[i]]) + "," + Json.N(Phases.TotalMs[_topPh[i]] / f) + "]");
            j.EndArr();
        }

        if (Session.LimitHit) j.B("limitHit", true);
        Session.Write(j.End(), false);
    }

    /// <summary>
    /// Logs.RollSecond calls this back when it detects spam. Nothing is written once Session is
    /// null.
    /// </summary>
    void OnSpam(string src, double rate, string sample, bool repeat)
    {
        Session?.Write(Session.J.Begin("log_spam", Now)
            .S("src", src).N("rate", rate).S("sample", sample).B("again", repeat).End(), false);
    }

    // ---------- snapshot ----------

    // Everything at once, for when something feels off and "wait for a stutter" is the wrong answer.
    readonly Bucket[] _snapB = new Bucket[30];
    /// <summary>
    /// Reused buffers that cap the snapshot at 30 buckets and 20 phases.
    /// </summary>
    readonly int[] _snapPh = new int[20];

    void WriteSnapshot()
    {
        double t = Now;
        // Uses a 5 s frame window and samples all eight scene categories at once rather than one
        // per frame.
        Frames.ComputeFrames(t, t, 5);
        Frames.ComputeRates(t);
        Scene.SampleAll();

        var j = Session.J.Begin("snapshot", t)
            .S("clock", DateTime.Now.ToString("HH:mm:ss"))
            .N("fps", Frames.Fps1s)
            .N("avgMs", Frames.AvgMs5s)
            .N("low1Ms", Frames.Low1Ms)
            .N("low01Ms", Frames.Low01Ms)
            .N("worst5s", Frames.Worst5s)
            .I("stutters60", Frames.Stutters60s)
            .N("heap", Frames.HeapMB)
            .I("gc60", Frames.Gc60s);
        if (Frames.AllocMBps >= 0)
        {
            j.N("alloc", Frames.AllocMBps);
            if (Frames.AllocApprox) j.B("allocEst", true);
        }
        if (Frames.UnityMemMB > 0) j.N("unityMem", Frames.UnityMemMB);
        if (Frames.SampleWorkingSet() > 0)
            j.N("ws", Frames.WorkingSetMB);
        j.N("logs", Logs.LinesPerSec).S("logTop", Logs.TopSource ?? "").N("logTopRate", Logs.TopSourceRate);

        if (Phases.Installed)
        {
            j.Obj("frame");
            for (int g = 0; g < 10; g++)
                if (Phases.GroupLastSec[g] >= 0.01) j.N(Phases.GroupNames[g], Phases.GroupLastSec[g]);
            j.EndObj();

            int pn = Phases.Top(Phases.LastSecMsPerFrame, _snapPh, 0.02);
            j.Arr("phase");
            for (int i = 0; i < pn; i++) j.ItemPair(Phases.Names[_snapPh[i]], Phases.LastSecMsPerFrame[_snapPh[i]]);
            j.EndArr();
        }

        j.Arr("owners");
        // Each known plugin is listed with its version. Owners that are not mods or have no Guid
        // are then appended, so non-plugin owners also appear.
        foreach (Owner o in ModTimer.AllPlugins)
        {
            j.ItemRaw("{\"n\":\"" + Json.Esc(o.Name) + "\",\"v\":\"" + Json.Esc(o.Version) + "\",\"ms\":" + Json.N(o.LastSecMsPerFrame) + ",\"calls\":" + Json.N(o.LastSecCallsPerSec) + ",\"worst\":" + Json.N(o.Worst10s) + ",\"methods\":" + o.Applied + (o.Partial ? ",\"partial\":true" : "") + (o.Note != null ? ",\"note\":\"" + Json.Esc(o.Note) + "\"" : "") + "}");
        }
        foreach (Owner o in ModTimer.Owners)
        {
            if (!o.IsMod || o.Guid == null)
                j.ItemRaw("{\"n\":\"" + Json.Esc(o.Name) + "\",\"ms\":" + Json.N(o.LastSecMsPerFrame) + ",\"calls\":" + Json.N(o.LastSecCallsPerSec) + ",\"worst\":" + Json.N(o.Worst10s) + ",\"methods\":" + o.Applied + "}");
        }
        j.EndArr();

        // Buckets are ranked by last-second ms per frame plus a hundredth of their worst in 10 s.
        // For example, 0.2 + 5/100 = 0.25.
        int n = ModTimer.Top(ModTimer.Buckets, _snapB, b => b.LastSecMsPerFrame + b.Worst10s / 100, 0.0005);
        j.Arr("top");
        for (int i = 0; i < n; i++)
            j.ItemRaw("[\"" + Json.Esc(_snapB[i].Full) + "\"," + Json.N(_snapB[i].LastSecMsPerFrame) + "," + Json.N(_snapB[i].Worst10s) + "]");
        j.EndArr();

        // Writes every count. It also updates the baseline that the next summary compares against.
        Scene.WriteChanged(j, true);

        j.Obj("render");
        // A negative render counter means none is available, and that field is left out.
        if (Frames.DrawCalls >= 0) j.I("draw", Frames.DrawCalls);
        if (Frames.Batches >= 0) j.I("batches", Frames.Batches);
        if (Frames.SetPass >= 0) j.I("setpass", Frames.SetPass);
        if (Frames.Tris >= 0) j.I("tris", Frames.Tris);
        if (Frames.Verts >= 0) j.I("verts", Frames.Verts);
        j.N("fixedPerFrame", Frames.FixedPerFrame).N("fixedMax", Frames.FixedMaxPerFrame);
        j.EndObj();

        j.Obj("net").B("mp", Ctx.Multiplayer).I("spawned", Net.Spawned).N("spawnsPs", Net.SpawnsPerSec).N("despawnsPs", Net.DespawnsPerSec);
        if (Net.RttToHost >= 0) j.N("rtt", Net.RttToHost);
        // Each client gets its own "rtt <key>" field.
        foreach (KeyValuePair<string, double> kv in Net.ClientRtts) j.N("rtt " + kv.Key, kv.Value);
        if (Net.NetSyncGuardInstalled) j.I("nsgFixes", Logs.NetSyncGuardFixes);
        j.EndObj();

        j.Raw("settings", "{" + Context.SettingsString() + "}");

        j.Obj("ctx");
        Ctx.WriteJson(j);
        j.EndObj();

        j.Arr("recentStutters");
        foreach (StutterEvent e in St.Recent) j.ItemS(Stutters.Describe(e));
        j.EndArr();

        Session.Write(j.End(), false);
        // The file is flushed right away so the snapshot is on disk at once.
        Session.Flush();
    }
}
