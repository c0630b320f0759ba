/*
 * Measures how much main-thread time mod and selected game code costs each frame by wrapping
 * methods in Harmony prefix/postfix pairs that push and pop a fixed-size timing stack, charging
 * each call's exclusive ticks to a per-bucket slot. Step turns timing on a little at a time under
 * a millisecond budget: it calibrates the cost of one wrapped call, groups loaded BepInEx plugins
 * into owners by assembly, scans assemblies for MonoBehaviour message methods, plans a job list
 * that also covers coroutine steps and other mods' patch methods, and then applies patches in
 * priority order. Turning off removes the patches newest first under the same budget. EndFrame
 * must run once per frame to fold slot ticks into buckets and owners, and RollSecond once a second
 * to produce per-frame averages and a ten-second worst. All of this is unsynchronized static
 * state, so measured calls only record on the thread marked by MarkMainThread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;

namespace PerfWatcher
{
    /// <summary>
    /// Times the places a mod's cost can end up: its MonoBehaviour Update / LateUpdate / FixedUpdate /
    /// OnGUI (and, in full scope, its Awake / Start / ... methods), the methods it installs with Harmony,
    /// coroutine steps, and a list of heavy game methods. Each measured call adds its exclusive time
    /// (nested measured calls subtracted) to a bucket, and buckets roll up into their owner.
    /// </summary>
    internal static class ModTimer
    {
        /// <summary>
        /// Identity of every patch this class installs; unpatching and UnpatchSelf use it, and
        /// PlanSession skips patches under it so the timing prefixes are never timed themselves.
        /// </summary>
        public const string HarmonyId = "talvotor.perfwatcher.timing";
        // Static buckets take slots below 1024 (slot 1023 is kept for calibration); dynamic ones the rest.
        public const int MaxBuckets = 2048;
        /// <summary>
        /// Nesting limit of the timing stack; calls nested deeper still move the depth counter but
        /// record neither time nor a call.
        /// </summary>
        const int MaxDepth = 96;
        /// <summary>
        /// Fail counts caught exceptions from the hot path; the 21st one switches timing off for
        /// the rest of the run.
        /// </summary>
        const int MaxErrors = 20;

        /// <summary>Checked on every measured call; nothing is recorded while it is false.</summary>
        internal static bool Active;

        /// <summary>
        /// ThreadStatic, so each thread keeps its own copy; only the thread that called
        /// MarkMainThread reads true, and calls on any other thread are passed through unmeasured.
        /// </summary>
        [ThreadStatic] static bool t_main;

        /// <summary>
        /// Current stack depth: Enter raises it, Exit sets it back to the depth that call opened
        /// at, and EndFrame forces it to 0.
        /// </summary>
        static int _depth;
        /// <summary>
        /// Number of valid entries in _touched for the frame in progress.
        /// </summary>
        static int _touchedN;
        static int _errors;
        /// <summary>
        /// Once set, Step treats every request as off, so patches get removed and WarmingUp reports
        /// false.
        /// </summary>
        internal static bool Failed;

        internal static bool Calibrated;
        /// <summary>The measured cost of one wrapped call's prefix/postfix pair on this machine. Ticks.</summary>
        internal static double BiasTicks;
        /// <summary>The extra time a wrapped call takes compared with an unwrapped one. Ticks.</summary>
        internal static double OverheadTicksPerCall;
        /// <summary>
        /// Failed Harmony.Patch or calibration attempts; only the first ten patch failures are
        /// logged.
        /// </summary>
        internal static int PatchErrors;
        internal static string LastPatchError;

        /// <summary>
        /// Next free static bucket index, counting up from 0; NewBucket refuses once it reaches
        /// 1023.
        /// </summary>
        static int _nextStatic;

        // Fixed owners, each with its own bucket set so core code can be told apart from plugins.
        static Owner _game, _dungen, _netcode, _unity;

        /// <summary>
        /// Created on the first StepOn by EnsureHarmony and reused for every later patch and
        /// unpatch.
        /// </summary>
        static Harmony _harmony;
        /// <summary>
        /// _pre[i] and _post[i] are the Slots methods named "P" + i and "F" + i, so a bucket's
        /// index picks the prefix/postfix pair that records into that same slot.
        /// </summary>
        static MethodInfo[] _pre, _post;

        /// <summary>
        /// _pluginsBuilt and _scanned only ever go true, so plugin grouping and scanning happen
        /// once per run; Stop clears _sessionPlanned so the next StepOn replans and reapplies.
        /// </summary>
        static bool _pluginsBuilt, _scanned, _sessionPlanned;
        /// <summary>
        /// Assemblies ScanAssembly still has to visit, walked by _scanIdx one per loop turn.
        /// </summary>
        static List<Assembly> _scanQueue;
        static int _scanIdx;

        /// <summary>
        /// Index of the next job in _jobs to apply; it doubles as the JobsApplied count.
        /// </summary>
        static int _applyIdx;
        /// <summary>Wall time spent inside Harmony.Patch. Reported in self-cost.</summary>
        internal static double PatchMsTotal;
        /// <summary>
        /// Number of Harmony.Patch attempts, successful or not, that PatchMsTotal covers.
        /// </summary>
        internal static int PatchCount;

        /// <summary>Can this runtime count managed allocations per thread at all.</summary>
        internal static bool AllocSupported;
        /// <summary>
        /// Makes TestAlloc run its probe only once.
        /// </summary>
        static bool _allocTested;

        /// <summary>
        /// Created together with the warm-up bucket on the first read of SelfBucket.
        /// </summary>
        static Owner _self;

        /// <summary>Sum over this frame of each patched method's own time.</summary>
        public static double FrameTimedMs;
        /// <summary>Calls through patched methods this frame.</summary>
        public static int FrameCallsTotal;
        /// <summary>Calls through patched methods per frame over the last second, for working out how much
        /// the per-call overhead adds on.</summary>
        public static double SecCallsPerFrame;

        /// <summary>
        /// Position in each WorstRing; RollSecond advances it before writing, so the ring always
        /// holds the last ten seconds.
        /// </summary>
        static int _worstPos;

        /// <summary>
        /// Per-depth timestamp taken by Enter.
        /// </summary>
        static readonly long[] _start = new long[MaxDepth];
        /// <summary>
        /// Per-depth sum of the inclusive ticks of nested measured calls, subtracted to get
        /// exclusive time.
        /// </summary>
        static readonly long[] _child = new long[MaxDepth];
        /// <summary>
        /// Per-depth bucket for entries opened by EnterDyn, read back by ExitDyn since the
        /// coroutine postfix only carries the depth.
        /// </summary>
        static readonly int[] _dyn = new int[MaxDepth];
        /// <summary>
        /// Ticks and calls gathered in the frame in progress per slot; EndFrame zeroes each touched
        /// slot after reading it.
        /// </summary>
        internal static readonly long[] FrameTicks = new long[MaxBuckets];
        internal static readonly int[] FrameCalls = new int[MaxBuckets];
        /// <summary>
        /// Slots with at least one call this frame, in first-call order, so EndFrame visits only
        /// those.
        /// </summary>
        static readonly int[] _touched = new int[MaxBuckets];
        /// <summary>
        /// Coroutine enumerator type to bucket index; -1 is cached for types that are not timed, so
        /// each type is resolved only once.
        /// </summary>
        static readonly Dictionary<Type, int> _coroBuckets = new Dictionary<Type, int>();
        internal static readonly List<Owner> Owners = new List<Owner>();
        internal static readonly List<Owner> AllPlugins = new List<Owner>();
        internal static readonly List<Bucket> Buckets = new List<Bucket>();
        internal static readonly Bucket[] ByIndex = new Bucket[MaxBuckets];
        /// <summary>
        /// Dynamic indices start right after the slots that have their own Slots prefix/postfix
        /// methods; dynamic buckets are only reached through EnterDyn, AddTicks or code using
        /// DynBucket.
        /// </summary>
        static int _nextDyn = Slots.Count;
        /// <summary>
        /// A null value marks an excluded assembly, so the exclusion check runs once per assembly.
        /// </summary>
        static readonly Dictionary<Assembly, Owner> _byAsm = new Dictionary<Assembly, Owner>();
        /// <summary>
        /// Lets a Harmony patch be attributed through its owner id when its declaring assembly is
        /// not in _byAsm.
        /// </summary>
        static readonly Dictionary<string, Owner> _byGuid = new Dictionary<string, Owner>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The key is owner index plus label, for example "3|script Foo", so the same label under
        /// the same owner always returns the same bucket.
        /// </summary>
        static readonly Dictionary<string, Bucket> _bucketByKey = new Dictionary<string, Bucket>();
        /// <summary>
        /// Matched case-insensitively as prefixes of the assembly's simple name, so "System" also
        /// covers every assembly whose name starts with it.
        /// </summary>
        static readonly string[] ExcludedPrefixes = { "PerfWatcher", "BepInEx", "0Harmony", "HarmonyX", "Harmony", "MonoMod", "Mono.Cecil", "MonoDetour", "MMHOOK", "System", "mscorlib", "netstandard", "Mono." };
        /// <summary>
        /// Milliseconds per Stopwatch tick; with a 10,000,000 Hz Stopwatch that is 0.0001 ms.
        /// </summary>
        static readonly double TickMs = 1000.0 / Stopwatch.Frequency;
        static int _selfBucket = -1;
        /// <summary>
        /// Buckets and owners that had calls in the last EndFrame; the next EndFrame zeroes their
        /// FrameMs before rebuilding both lists.
        /// </summary>
        public static readonly List<Bucket> FrameTouched = new List<Bucket>(256);
        public static readonly List<Owner> FrameOwners = new List<Owner>(64);

        public static void MarkMainThread() => t_main = true;

        // ---- the stack -----------------------------------------------------

        /// <returns>The depth to hand back to <see cref="Exit"/>, or -1 when nothing is measured.</returns>
        public static int Enter()
        {
            // Returning -1 makes the matching Exit a no-op, so code running while inactive or off
            // the main thread costs only this check.
            if (!Active || !t_main) return -1;
            var d = _depth++;
            // The depth is still raised so the stack stays balanced; the MaxDepth return tells
            // Exit to record nothing.
            if (d >= MaxDepth) return MaxDepth;
            // The child sum is cleared before the start time is read so this entry does not
            // inherit ticks from an earlier sibling at the same depth.
            _child[d] = 0; _start[d] = Stopwatch.GetTimestamp();
            return d;
        }

        public static void Exit(int slot, int d)
        {
            if (d < 0) return;   // not opened
            // Never let a profiler fault inside a game frame.
            try
            {
                var t = Stopwatch.GetTimestamp();
                // An overflowed entry restores the depth and records nothing, and its time is not
                // charged to the parent either.
                if (d >= MaxDepth) { _depth = d; return; }
                long total = t - _start[d];
                _depth = d;
                // The whole inclusive time goes into the parent's child sum, so the parent's
                // exclusive time leaves this call out.
                if (d > 0) _child[d - 1] += total;
                // A negative slot still pops the level and charges the parent, so that time is
                // removed from the enclosing call without being recorded anywhere.
                if (slot < 0) return;
                // The first call to a slot in a frame appends it to _touched.
                if (FrameCalls[slot]++ == 0) _touched[_touchedN++] = slot;
                // Exclusive time: if this call spanned 5000 ticks and nested measured calls took
                // 3000, the slot gets 2000.
                FrameTicks[slot] += total - _child[d];
            }
            catch { Fail(); }
        }

        internal static int EnterDynPublic(int bucket) => EnterDyn(bucket);
        internal static void ExitDynPublic(int d) => ExitDyn(d);

        /// <summary>
        /// Charges ticks measured outside the stack straight to a slot, counting one call; they are
        /// not subtracted from any open parent.
        /// </summary>
        static void AddTicks(int slot, long ticks)
        {
            if (slot < 0) return;
            if (FrameCalls[slot]++ == 0) _touched[_touchedN++] = slot;
            FrameTicks[slot] += ticks;
        }

        private static int EnterDyn(int bucket)
        {
            var d = Enter();
            // Only real levels below MaxDepth get a stored bucket; overflow and -1 returns are
            // handed back unchanged.
            if (d >= 0 && d < MaxDepth) _dyn[d] = bucket;
            return d;
        }
        private static void ExitDyn(int d)
        {
            if (d < 0) return;
            // An overflowed depth passes slot -1; Exit returns early for it anyway.
            Exit(d < MaxDepth ? _dyn[d] : -1, d);
        }

        static void Fail()
        {
            _errors++;
            // After more than MaxErrors failures, Active and Failed turn off all recording, and
            // Step then starts removing patches.
            if (_errors > MaxErrors) { Active = false; Failed = true; }
        }

        /// <summary>
        /// Harmony prefix on SetupCoroutine.InvokeMoveNext; the enumerator argument is bound by
        /// name, and __state carries the opened depth, or -1, to CoroPost.
        /// </summary>
        private static void CoroPre(System.Collections.IEnumerator enumerator, out int __state)
        {
            __state = -1;
            if (!Active || !t_main || enumerator == null) return;
            // A coroutine whose assembly is excluded gets bucket -1, so its step is not opened and
            // counts toward whatever encloses it.
            try { var b = CoroBucket(enumerator.GetType()); if (b >= 0) __state = EnterDyn(b); }
            catch { Fail(); }
        }
        private static void CoroPost(int __state) => ExitDyn(__state);

        static int CoroBucket(Type t)
        {
            // Cached answers, including -1 for untimed types, skip the naming work below.
            if (_coroBuckets.TryGetValue(t, out var idx)) return idx;
            var o = OwnerFor(t.Assembly);
            if (o == null) { _coroBuckets[t] = -1; return -1; }
            // A nested enumerator type is labelled by its enclosing type.
            var host = t.DeclaringType ?? t;
            var name = t.Name;
            // A name like "<Fade>d__3" has '>' at 5, giving "Fade", so a nested one inside Lamp
            // becomes "coroutine Lamp.Fade"; when '>' sits at index 1 or is absent the name stays
            // as it is.
            if (name.StartsWith("<"))
            {
                int gt = name.IndexOf('>');
                name = gt > 1 ? name.Substring(1, gt - 1) : name;
            }
            // Dynamic, since no static slot is spent per coroutine type; once the dynamic range is
            // full the type is cached as -1 for good.
            var b = NewBucket(o, "coroutine " + host.Name + "." + name, BKind.Coro, true);
            idx = b != null ? b.Index : -1;
            _coroBuckets[t] = idx;
            return idx;
        }

        // ---- owners and buckets --------------------------------------------

        internal static Owner GameOwner => _game ?? (_game = NewOwner("Game", "", null, false));
        /// <summary>
        /// Each fixed owner is created on first use, so its Index depends on which one is asked for
        /// first.
        /// </summary>
        internal static Owner DunGenOwner => _dungen ?? (_dungen = NewOwner("DunGen", "", null, false));
        internal static Owner NetcodeOwner => _netcode ?? (_netcode = NewOwner("Netcode", "", null, false));
        internal static Owner UnityOwner => _unity ?? (_unity = NewOwner("Unity", "", null, false));

        static Owner NewOwner(string name, string version, Assembly asm, bool isMod)
        {
            // Index is the owner's position in Owners, and NewBucket builds its bucket keys from
            // it.
            var o = new Owner { Index = Owners.Count, Name = name, Version = version, Assembly = asm, IsMod = isMod };
            Owners.Add(o);
            return o;
        }

        static Bucket NewBucket(Owner owner, string label, BKind kind, bool dynamic)
        {
            var key = owner.Index.ToString() + "|" + label;
            // An existing key is returned as is, even if the kind or dynamic flag asked for
            // differs.
            if (_bucketByKey.TryGetValue(key, out var b)) return b;
            int idx;
            if (dynamic)
            {
                // Null when the dynamic range is used up; every caller checks for null.
                if (_nextDyn >= MaxBuckets) return null;
                idx = _nextDyn++;
            }
            else
            {
                // Stops at 1023 so the calibration slot is never handed out.
                if (_nextStatic >= 1023) return null;
                idx = _nextStatic++;
            }
            b = new Bucket { Index = idx, Owner = owner, Label = label, Kind = kind };
            _bucketByKey[key] = b;
            ByIndex[idx] = b;
            Buckets.Add(b);
            return b;
        }

        internal static bool Excluded(Assembly a)
        {
            // PerfWatcher's own assembly and null are always excluded so the timer never wraps
            // itself.
            if (a == null || a == typeof(ModTimer).Assembly) return true;
            var name = a.GetName().Name;
            foreach (var p in ExcludedPrefixes)
                if (name.StartsWith(p, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// Resolves in order: cache, exclusion, then name rules; the Netcode and Facepunch rule
        /// comes before the plain "Unity" prefix so netcode code is not folded into the Unity
        /// owner.
        /// </summary>
        internal static Owner OwnerFor(Assembly a)
        {
            if (a == null) return null;
            if (_byAsm.TryGetValue(a, out var o)) return o;
            if (Excluded(a)) { _byAsm[a] = null; return null; }
            var name = a.GetName().Name;
            if (name.StartsWith("Assembly-CSharp", StringComparison.Ordinal)) o = GameOwner;
            else if (name == "DunGen") o = DunGenOwner;
            else if (name.StartsWith("Unity.Netcode", StringComparison.Ordinal) || name.StartsWith("Facepunch", StringComparison.Ordinal)) o = NetcodeOwner;
            else if (name.StartsWith("Unity", StringComparison.Ordinal)) o = UnityOwner;
            else o = NewOwner(name, "", a, true);
            _byAsm[a] = o;
            return o;
        }

        internal static int SelfBucket
        {
            get
            {
                // Created on first read as a dynamic bucket under a separate owner; Step charges
                // its own on-path work here.
                if (_selfBucket < 0) { _self = NewOwner(Plugin.Name, Plugin.Version, null, false); var b = NewBucket(_self, "warm-up (scanning and patching)", BKind.Engine, true); _selfBucket = b != null ? b.Index : -1; }
                return _selfBucket;
            }
        }
        /// <summary>
        /// Dynamic bucket of kind Rpc for callers outside this class, which record into it through
        /// EnterDynPublic and ExitDynPublic.
        /// </summary>
        internal static Bucket DynBucket(Owner o, string label) => NewBucket(o, label, BKind.Rpc, true);

        // ---- state ---------------------------------------------------------

        static List<Job> _staticJobs = new List<Job>();
        /// <summary>
        /// Rebuilt from scratch by each PlanSession; _staticJobs from scanning persist and are
        /// merged back in.
        /// </summary>
        static List<Job> _jobs = new List<Job>();
        static HashSet<MethodBase> _jobSet = new HashSet<MethodBase>();
        /// <summary>
        /// Methods patched so far, in patch order, so StepOff can remove them newest first;
        /// _appliedSet mirrors it for fast lookups.
        /// </summary>
        static List<MethodBase> _applied = new List<MethodBase>();
        static HashSet<MethodBase> _appliedSet = new HashSet<MethodBase>();
        /// <summary>
        /// PlanSession also treats DoAIInterval as a per-frame target.
        /// </summary>
        static readonly string[] FrameNames = { "Update", "LateUpdate", "FixedUpdate", "OnGUI" };
        static readonly string[] LifeNames = { "Awake", "Start", "OnEnable", "OnDisable", "OnDestroy", "OnNetworkSpawn", "OnNetworkDespawn" };

        public static int JobsTotal => _jobs.Count;
        public static int JobsApplied => _applyIdx;

        /// <summary>True while the session's patches are still being planned or applied.</summary>
        public static bool WarmingUp => Cfg.PerModTiming.Value && !Failed && (!_sessionPlanned || _applyIdx < _jobs.Count);

        public static bool AnyPatched => _applied.Count > 0;

        public static double PatchMsAvg => PatchCount <= 0 ? 0 : PatchMsTotal / PatchCount;

        public static void Stop()
        {
            // Clearing Active makes every installed prefix return -1 at once; the patches
            // themselves stay until StepOff removes them.
            Active = false;
            _sessionPlanned = false;
            _applyIdx = 0;
        }

        public static void TestAlloc()
        {
            if (_allocTested) return;
            _allocTested = true;
            try
            {
                // Allocating 16384 bytes should raise the thread's counter by at least that; a
                // smaller change or an exception marks per-thread allocation counting as
                // unavailable.
                var before = GC.GetAllocatedBytesForCurrentThread();
                var probe = new byte[16384];
                var after = GC.GetAllocatedBytesForCurrentThread();
                // Keeps the probe array reachable until after the second counter read.
                GC.KeepAlive(probe);
                AllocSupported = after - before >= 16384;
            }
            catch { AllocSupported = false; }
        }

        // Heavy game methods timed under their own names in full scope.
        static readonly KeyValuePair<Type, string>[] GameHeavy = new[] {
            H(typeof(RoundManager), "GenerateNewFloor"), H(typeof(RoundManager), "GeneratedFloorPostProcessing"),
            H(typeof(RoundManager), "SpawnScrapInLevel"), H(typeof(RoundManager), "SpawnSyncedProps"),
            H(typeof(RoundManager), "SpawnMapObjects"), H(typeof(RoundManager), "SpawnOutsideHazards"),
            H(typeof(RoundManager), "FinishGeneratingLevel"), H(typeof(RoundManager), "RefreshEnemiesList"),
            H(typeof(RoundManager), "SetLevelObjectVariables"), H(typeof(RoundManager), "DespawnPropsAtEndOfRound"),
            H(typeof(RoundManager), "UnloadSceneObjectsEarly"), H(typeof(RoundManager), "LoadNewLevel"),
            H(typeof(RoundManager), "SetPowerOffAtStart"), H(typeof(RoundManager), "SetExitIDs"),
            H(typeof(RoundManager), "SetBigDoorCodes"), H(typeof(RoundManager), "SetLockedDoors"),
            H(typeof(RoundManager), "SpawnRandomStoryLogs"), H(typeof(RoundManager), "SpawnEnemiesOutside"),
            H(typeof(RoundManager), "SpawnDaytimeEnemiesOutside"), H(typeof(RoundManager), "PlotOutEnemiesForNextHour"),
            H(typeof(RoundManager), "AdvanceHourAndSpawnNewBatchOfEnemies"), H(typeof(RoundManager), "PredictAllOutsideEnemies"),
            H(typeof(RoundManager), "SpawnEnemyGameObject"), H(typeof(RoundManager), "SetToCurrentLevelWeather"),
            H(typeof(StartOfRound), "StartGame"), H(typeof(StartOfRound), "ShipLeave"),
            H(typeof(StartOfRound), "ShipHasLeft"), H(typeof(StartOfRound), "ResetShip"),
            H(typeof(StartOfRound), "ArriveAtLevel"), H(typeof(StartOfRound), "ChangeLevel"),
            H(typeof(StartOfRound), "SceneManager_OnLoadComplete1"), H(typeof(StartOfRound), "SceneManager_OnLoad"),
            H(typeof(StartOfRound), "SetShipReadyToLand"), H(typeof(StartOfRound), "PassTimeToNextDay"),
            H(typeof(StartOfRound), "AutoSaveShipData"), H(typeof(StartOfRound), "ReviveDeadPlayers"),
            H(typeof(StartOfRound), "OnShipLandedMiscEvents"), H(typeof(StartOfRound), "LoadShipGrabbableItems"),
            H(typeof(StartOfRound), "ResetMiscValues"), H(typeof(StartOfRound), "SetMapScreenInfoToCurrentLevel"),
            H(typeof(GameNetworkManager), "SaveGame"), H(typeof(GameNetworkManager), "SaveGameValues"),
            H(typeof(GameNetworkManager), "SaveItemsInShip"), H(typeof(GameNetworkManager), "SaveLocalPlayerValues"),
            H(typeof(HUDManager), "ApplyPenalty"), H(typeof(HUDManager), "FillEndGameStats"),
            H(typeof(TimeOfDay), "SetNewProfitQuota"), H(typeof(TimeOfDay), "SetBuyingRateForDay"),
        };
        /// <summary>
        /// Shorthand for one (type, method name) pair in GameHeavy.
        /// </summary>
        static KeyValuePair<Type, string> H(Type t, string m) => new KeyValuePair<Type, string>(t, m);

        static void EnsureHarmony()
        {
            // Runs once; a Slots method that is not found leaves a null entry in _pre or _post.
            if (_harmony != null) return;
            _harmony = new Harmony(HarmonyId);
            _pre = new MethodInfo[Slots.Count];
            _post = new MethodInfo[Slots.Count];
            for (int i = 0; i < Slots.Count; i++)
            {
                _pre[i] = typeof(Slots).GetMethod("P" + i, BindingFlags.Public | BindingFlags.Static);
                _post[i] = typeof(Slots).GetMethod("F" + i, BindingFlags.Public | BindingFlags.Static);
            }
        }

        /// <summary>
        /// Harmony runs higher-priority patches first, so the 800 prefix starts timing before other
        /// prefixes and the 0 postfix stops it after other postfixes, letting the pair enclose
        /// them.
        /// </summary>
        static Job StaticJob(MethodBase m, Bucket b, byte prio) => new Job
        {
            M = m, Bucket = b.Index, Prio = prio,
            Pre = new HarmonyMethod(_pre[b.Index]) { priority = 800 },
            Post = new HarmonyMethod(_post[b.Index]) { priority = 0 },
        };

        // Measures the cost of one wrapped call by timing an empty method with and without the pair.
        static void Calibrate()
        {
            // Set first so a failed calibration is not retried on every later step.
            Calibrated = true;
            var empty = AccessTools.Method(typeof(Calib), "Empty");
            int slot = 1023;
            try
            {
                var t = Stopwatch.GetTimestamp();
                // Baseline: 4000 unwrapped calls to the same empty method.
                for (int i = 0; i < 4000; i++) Calib.Empty();
                long bare = Stopwatch.GetTimestamp() - t;
                _harmony.Patch(empty, new HarmonyMethod(_pre[slot]) { priority = 800 }, new HarmonyMethod(_post[slot]) { priority = 0 });
                var wasActive = Active;
                // Active is forced on so the calibration prefix records; this only works when the
                // calling thread has been marked as main, otherwise no calls are counted and
                // BiasTicks stays 0.
                Active = true;
                FrameTicks[slot] = 0; FrameCalls[slot] = 0;
                t = Stopwatch.GetTimestamp();
                for (int i = 0; i < 4000; i++) Calib.Empty();
                long wrapped = Stopwatch.GetTimestamp() - t;
                Active = wasActive;
                int calls = FrameCalls[slot];
                // Ticks the stack itself records per call around an empty body, which EndFrame
                // subtracts per call: 4000 calls recording 800,000 ticks give a bias of 200.
                BiasTicks = calls > 0 ? (double)FrameTicks[slot] / calls : 0;
                // Total added wall time per call, clamped at zero: bare 4000 ticks and wrapped
                // 1,204,000 ticks give 300 ticks per call.
                OverheadTicksPerCall = Math.Max(0, (wrapped - bare) / 4000.0);
                _harmony.Unpatch(empty, HarmonyPatchType.All, HarmonyId);
            }
            catch (Exception exc)
            {
                PatchErrors++; LastPatchError = "calibration: " + exc.Message;
                try { _harmony.Unpatch(empty, HarmonyPatchType.All, HarmonyId); } catch { }
            }
            // Clears the calibration slot and the touched list, so these calls never show up in a
            // frame.
            FrameTicks[slot] = 0; FrameCalls[slot] = 0;
            _touchedN = 0;
        }

        public static double BiasMs => BiasTicks * TickMs;
        public static double OverheadMsPerCall => OverheadTicksPerCall * TickMs;

        // ---- planning ------------------------------------------------------

        static void BuildPlugins()
        {
            _pluginsBuilt = true;
            var byAsm = new Dictionary<Assembly, List<PluginInfo>>();
            // Plugins are grouped by assembly because several can share one; a shared assembly
            // becomes one owner named like "A+B", with the first plugin's version and GUID.
            foreach (var info in Chainloader.PluginInfos.Values)
            {
                Assembly asm = null;
                try { if (info.Instance != null) asm = info.Instance.GetType().Assembly; } catch { }
                if (asm == null)
                {
                    // A plugin with no instance is listed with Index -1 and never timed.
                    AllPlugins.Add(new Owner { Index = -1, Name = info.Metadata.Name, Version = info.Metadata.Version.ToString(), Guid = info.Metadata.GUID, Note = "not loaded" });
                    continue;
                }
                if (!byAsm.TryGetValue(asm, out var list)) byAsm[asm] = list = new List<PluginInfo>();
                list.Add(info);
            }
            foreach (var kv in byAsm)
            {
                var first = kv.Value[0];
                var name = string.Join("+", kv.Value.Select(p => p.Metadata.Name).ToArray());
                if (Excluded(kv.Key))
                {
                    if (kv.Key != typeof(ModTimer).Assembly)
                        AllPlugins.Add(new Owner { Index = -1, Name = name, Version = first.Metadata.Version.ToString(), Guid = first.Metadata.GUID, Note = "library, not timed" });
                    // A null entry keeps OwnerFor from later creating an owner for the excluded
                    // assembly.
                    _byAsm[kv.Key] = null;
                }
                else
                {
                    var o = NewOwner(name, first.Metadata.Version.ToString(), kv.Key, true);
                    o.Guid = first.Metadata.GUID;
                    AllPlugins.Add(o);
                    _byAsm[kv.Key] = o;
                    // Every GUID from the assembly maps to the shared owner, so patches filed
                    // under any of them are attributed to it.
                    foreach (var p in kv.Value) _byGuid[p.Metadata.GUID] = o;
                }
            }
            // Scans every assembly that got an owner here; full scope adds the game and DunGen
            // assemblies.
            _scanQueue = _byAsm.Where(kv => kv.Value != null).Select(kv => kv.Key).ToList();
            if (Cfg.Scope.Value == TimingScope.Full)
            {
                _scanQueue.Add(typeof(RoundManager).Assembly);
                _scanQueue.Add(typeof(DunGen.RuntimeDungeon).Assembly);
            }
            _scanIdx = 0;
        }

        static bool Patchable(MethodBase m)
        {
            if (m == null || m.DeclaringType == null || m.IsAbstract || m.ContainsGenericParameters || m.IsGenericMethodDefinition) return false;
            // Internal calls and any non-IL code type are rejected, since there is no IL body to
            // wrap.
            if ((m.MethodImplementationFlags & (MethodImplAttributes.InternalCall | MethodImplAttributes.CodeTypeMask)) != 0) return false;
            if (Excluded(m.DeclaringType.Assembly)) return false;
            // A method whose body cannot be read, or has none, is skipped.
            try { if (m.GetMethodBody() == null) return false; }
            catch { return false; }
            return true;
        }

        static void ScanAssembly(Assembly asm)
        {
            var o = OwnerFor(asm);
            if (o == null) return;
            bool game = !o.IsMod;
            bool full = Cfg.Scope.Value == TimingScope.Full;
            // Non-mod owners are only scanned in full scope.
            if (game && !full) return;
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException r) { types = r.Types.Where(t => t != null).ToArray(); o.Partial = true; }
            catch (Exception) { o.Note = "not timed (types unreadable)"; return; }
            var mb = typeof(MonoBehaviour);
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            foreach (var t in types)
            {
                try
                {
                    // Only non-generic classes assignable to MonoBehaviour are considered, and
                    // DeclaredOnly keeps an inherited Update from being wrapped again on every
                    // subclass.
                    if (t == null || t.IsInterface || t.IsValueType || t.ContainsGenericParameters || !mb.IsAssignableFrom(t)) continue;
                    foreach (var n in FrameNames)
                    {
                        // Only the parameterless overload of each message name is taken.
                        var m = t.GetMethod(n, flags, null, Type.EmptyTypes, null);
                        if (!Patchable(m)) continue;
                        // Update, LateUpdate, FixedUpdate and OnGUI of one type share a single
                        // bucket.
                        var b = NewBucket(o, "script " + t.Name, BKind.Frame, false);
                        // Mod scripts get priority 3 and game scripts 5, so mod jobs are applied
                        // earlier.
                        if (b != null) _staticJobs.Add(StaticJob(m, b, (byte)(game ? 5 : 3)));
                    }
                    if (!full) continue;
                    foreach (var n in LifeNames)
                    {
                        var m = t.GetMethod(n, flags, null, Type.EmptyTypes, null);
                        if (!Patchable(m)) continue;
                        // Game lifecycle methods get a bucket per type; a mod's lifecycle methods
                        // all share one bucket per owner.
                        var b = game ? NewBucket(o, "spawn/init " + t.Name, BKind.Life, false) : NewBucket(o, "spawn/init", BKind.Life, false);
                        if (b != null) _staticJobs.Add(StaticJob(m, b, (byte)(game ? 6 : 4)));
                    }
                }
                catch { o.Partial = true; }
            }
        }

        static void PlanSession()
        {
            // Clearing the job list and apply index means every planned job is walked again, while
            // methods Harmony still holds are only re-counted, never patched twice.
            _sessionPlanned = true;
            _jobs.Clear(); _jobSet.Clear();
            _applyIdx = 0;
            bool full = Cfg.Scope.Value == TimingScope.Full;
            try
            {
                // Every coroutine step goes through this one method; its job has Bucket -1 and
                // priority 0, so it is applied first and CoroPre picks the bucket per call.
                var moveNext = AccessTools.Method(typeof(MonoBehaviour).Assembly.GetType("UnityEngine.SetupCoroutine"), "InvokeMoveNext");
                if (moveNext != null)
                    AddJob(new Job
                    {
                        M = moveNext, Bucket = -1, Prio = 0,
                        Pre = new HarmonyMethod(typeof(ModTimer), "CoroPre") { priority = 800 },
                        Post = new HarmonyMethod(typeof(ModTimer), "CoroPost") { priority = 0 },
                    });
            }
            catch { }
            if (full)
            {
                AddNamed(typeof(NetworkManager).Assembly.GetType("Unity.Netcode.NetworkMessageManager"), "ProcessIncomingMessageQueue", NetcodeOwner, "message processing", 1);
                AddNamed(typeof(NetworkSpawnManager), "SpawnNetworkObjectLocallyCommon", NetcodeOwner, "spawn objects", 1);
                AddNamed(typeof(NetworkSpawnManager), "OnDespawnObject", NetcodeOwner, "despawn objects", 1);
                // Each GameHeavy entry is labelled "Type.Method" under the game owner.
                foreach (var h in GameHeavy) AddNamed(h.Key, h.Value, GameOwner, h.Key.Name + "." + h.Value, 1);
            }
            AddExtraMethods();
            try
            {
                // Other mods' patches, snapshotted with ToList; any exception here drops the rest
                // of this pass.
                foreach (var target in Harmony.GetAllPatchedMethods().ToList())
                {
                    if (target == null) continue;
                    // Outside full scope only patches on per-frame targets are timed; the flag
                    // also puts the method name into the bucket label.
                    bool frame = Array.IndexOf(FrameNames, target.Name) >= 0 || target.Name == "DoAIInterval";
                    if (!full && !frame) continue;
                    Patches info;
                    try { info = Harmony.GetPatchInfo(target); } catch { continue; }
                    if (info == null) continue;
                    foreach (var patch in info.Prefixes.Concat(info.Postfixes))
                    {
                        // Patches from this class and from Hooks are skipped so timing code is
                        // never measured.
                        if (patch.owner == HarmonyId || patch.owner == Hooks.HarmonyId) continue;
                        var pm = patch.PatchMethod;
                        if (!Patchable(pm) || _jobSet.Contains(pm)) continue;
                        // Attribution tries the patch's assembly first, then the Harmony owner id,
                        // then OwnerFor; only owners marked as mods are timed.
                        if (!_byAsm.TryGetValue(pm.DeclaringType.Assembly, out var o) && patch.owner != null)
                            _byGuid.TryGetValue(patch.owner, out o);
                        if (o == null) o = OwnerFor(pm.DeclaringType.Assembly);
                        if (o == null || !o.IsMod) continue;
                        var b = NewBucket(o, "patch " + (target.DeclaringType != null ? target.DeclaringType.Name : "?") + (frame ? "." + target.Name : ""), BKind.Patch, false);
                        if (b != null) AddJob(StaticJob(pm, b, 2));
                    }
                }
            }
            catch { }
            // Scanned methods are added last, so a method already planned keeps the earlier job
            // and its bucket.
            foreach (var j in _staticJobs) AddJob(j);
            // Lower Prio applies first: 0 coroutines, 1 named and configured methods, 2 other
            // mods' patches, 3 and 4 mod scripts, 5 and 6 game scripts.
            _jobs.Sort((x, y) => x.Prio.CompareTo(y.Prio));
            // Method counts are rebuilt from the new job list; jobs with Bucket -1 are not
            // counted.
            foreach (var b in Buckets) { b.Methods = 0; b.Applied = 0; }
            foreach (var o in Owners) { o.Methods = 0; o.Applied = 0; }
            foreach (var j in _jobs)
            {
                if (j.Bucket >= 0 && ByIndex[j.Bucket] != null)
                {
                    ByIndex[j.Bucket].Methods++;
                    ByIndex[j.Bucket].Owner.Methods++;
                }
            }
            foreach (var o in AllPlugins)
                if (o.Index >= 0 && o.Methods == 0 && o.Note == null) o.Note = "no timed code found";
        }

        static void AddJob(Job j)
        {
            // Deduplicates on the target method: the first job added for a method wins.
            if (_jobSet.Add(j.M)) _jobs.Add(j);
        }

        internal static Type FindType(string fullName)
        {
            try
            {
                // Type.GetType only looks in a few places, so every loaded assembly is then tried
                // by full name.
                var t = Type.GetType(fullName, false);
                if (t != null) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try { t = asm.GetType(fullName, false); } catch { t = null; }
                    if (t != null) return t;
                }
            }
            catch { }
            return null;
        }

        // Config format: "Full.Type.Name:Method1,Method2;Other.Type:Method".
        static void AddExtraMethods()
        {
            // For example "Foo.Bar:Tick,Sync;Baz:Run" times Bar.Tick, Bar.Sync and Baz.Run.
            var spec = Cfg.ExtraMethods.Value;
            if (string.IsNullOrEmpty(spec)) return;
            foreach (var entry in spec.Split(';'))
            {
                var parts = entry.Split(':');
                // An entry with no colon or more than one is skipped.
                if (parts.Length != 2) continue;
                var t = FindType(parts[0].Trim());
                if (t == null) continue;
                var o = OwnerFor(t.Assembly);
                if (o == null) continue;
                foreach (var raw in parts[1].Split(','))
                {
                    var name = raw.Trim();
                    if (name.Length == 0) continue;
                    try
                    {
                        // Every declared overload with a matching name is timed, all sharing one
                        // bucket.
                        foreach (var m in AccessTools.GetDeclaredMethods(t))
                        {
                            if (m.Name != name || !Patchable(m)) continue;
                            var b = NewBucket(o, t.Name + "." + name, o.IsMod ? BKind.Patch : BKind.Game, false);
                            if (b != null) AddJob(StaticJob(m, b, 1));
                        }
                    }
                    catch { }
                }
            }
        }

        static void AddNamed(Type t, string method, Owner o, string label, byte prio)
        {
            try
            {
                if (t == null) return;
                // Looks the method up by name among the type's declared methods; any exception
                // skips this method only.
                var m = AccessTools.DeclaredMethod(t, method);
                if (m == null || m.IsAbstract || m.ContainsGenericParameters) return;
                // Buckets under the Netcode owner get kind Engine; other non-mod owners get Game.
                var b = NewBucket(o, label, o.IsMod ? BKind.Patch : o == NetcodeOwner ? BKind.Engine : BKind.Game, false);
                if (b != null) AddJob(StaticJob(m, b, prio));
            }
            catch { }
        }

        // ---- stepping ------------------------------------------------------

        /// <summary>Advances turning timing on or off by at most <paramref name="budgetMs"/> of work.</summary>
        public static void Step(bool wantOn, double budgetMs)
        {
            // Config off or a failed timer always means off.
            if (!Cfg.PerModTiming.Value || Failed) wantOn = false;
            var t0 = Stopwatch.GetTimestamp();
            // Converts the budget to ticks: 2 ms at 10,000,000 Hz is 20,000 ticks.
            var budget = (long)(budgetMs / TickMs);
            if (wantOn)
            {
                // The on path charges its own cost to the warm-up bucket even if StepOn throws;
                // the off path is not charged.
                try { StepOn(t0, budget); }
                finally { AddTicks(SelfBucket, Stopwatch.GetTimestamp() - t0); }
            }
            else StepOff(t0, budget);
        }

        static void StepOn(long t0, long budget)
        {
            EnsureHarmony();
            // Calibration, plugin building and planning each use up a whole step by returning
            // right after.
            if (!Calibrated) { Calibrate(); return; }
            if (!_pluginsBuilt) { BuildPlugins(); return; }
            // The budget is checked before each assembly, and a started scan runs to its end, so
            // one step can overrun.
            while (!_scanned && Stopwatch.GetTimestamp() - t0 < budget)
            {
                if (_scanIdx >= _scanQueue.Count) { _scanned = true; break; }
                ScanAssembly(_scanQueue[_scanIdx++]);
            }
            if (!_scanned) return;
            if (!_sessionPlanned)
            {
                PlanSession();
                // Active turns on as soon as the plan exists, so patches record from the moment
                // each one is applied.
                Active = true;
                return;
            }
            while (_applyIdx < _jobs.Count && Stopwatch.GetTimestamp() - t0 < budget)
            {
                var j = _jobs[_applyIdx++];
                var bkt = j.Bucket >= 0 ? ByIndex[j.Bucket] : null;
                // A method still patched from a prior session is counted as applied without being
                // patched again.
                if (_appliedSet.Contains(j.M))   // never replay a patch Harmony still holds
                { if (bkt != null) { bkt.Applied++; bkt.Owner.Applied += 1; } }
                else
                {
                    var t = Stopwatch.GetTimestamp();
                    try { _harmony.Patch(j.M, j.Pre, j.Post); _applied.Add(j.M); _appliedSet.Add(j.M); if (bkt != null) { bkt.Applied++; bkt.Owner.Applied += 1; } }
                    catch (Exception exc)
                    {
                        // Failures are stored and reported per method; the job is not retried in
                        // this session.
                        PatchErrors++; LastPatchError = j.M.DeclaringType + "." + j.M.Name + ": " + exc.Message;
                        Runner.Session?.PatchError(j.M.DeclaringType?.ToString() + "." + j.M.Name, exc.GetType().Name + ": " + Trim(exc.Message));
                        if (PatchErrors <= 10) Plugin.Log.LogWarning("PerfWatcher couldn't time " + j.M.DeclaringType + "." + j.M.Name + " (" + Trim(exc.Message) + "). That method just isn't timed; nothing else is affected.");
                    }
                    PatchMsTotal += (Stopwatch.GetTimestamp() - t) * TickMs; PatchCount++;
                }
            }
            // Keeps Active off if errors disabled timing during this step.
            Active = !Failed;
        }

        static void StepOff(long t0, long budget)
        {
            // Stop first, so nothing records while patches are coming off.
            Stop();
            // Removes the newest patch first within the budget; what is left stays applied until
            // the next off-step continues.
            while (_applied.Count > 0 && Stopwatch.GetTimestamp() - t0 < budget)
            {
                var m = _applied[_applied.Count - 1]; _applied.RemoveAt(_applied.Count - 1); _appliedSet.Remove(m);
                try { _harmony.Unpatch(m, HarmonyPatchType.All, HarmonyId); } catch { }
            }
            // Bulk cleanup only happens once the ledger is empty.
            if (_applied.Count > 0) return;
            _appliedSet.Clear();
            try { _harmony.UnpatchSelf(); } catch { }   // catches anything the ledger missed
            foreach (var b in Buckets) b.Applied = 0;
            foreach (var o in Owners) o.Applied = 0;
        }

        static string Trim(string m)
        {
            // Keeps the first line and at most 160 characters, and turns null into an empty
            // string.
            if (m == null) return "";
            int nl = m.IndexOf('\n'); if (nl >= 0) m = m.Substring(0, nl);
            return m.Length > 160 ? m.Substring(0, 160) : m;
        }

        // ---- aggregation ---------------------------------------------------

        /// <summary>
        /// Called once per frame on the main thread. Folds the frame's ticks into buckets and owners and
        /// resets the stack depth so one unbalanced call never skews every frame after it.
        /// </summary>
        public static void EndFrame()
        {
            // Resetting depth here stops one unbalanced Enter/Exit pair from shifting every later
            // frame.
            _depth = 0;
            foreach (var b in FrameTouched) b.FrameMs = 0;
            foreach (var o in FrameOwners) o.FrameMs = 0;
            FrameTouched.Clear(); FrameOwners.Clear();
            FrameTimedMs = 0; FrameCallsTotal = 0;
            for (int i = 0; i < _touchedN; i++)
            {
                int s = _touched[i];
                int calls = FrameCalls[s];
                // Bias is removed per call and clamped at zero: 3000 ticks over 5 calls with a
                // bias of 200 leaves 2000 ticks.
                double ms = Math.Max(0, (FrameTicks[s] - BiasTicks * calls) * TickMs);
                FrameTicks[s] = 0; FrameCalls[s] = 0;
                var b = ByIndex[s];
                // A touched slot with no bucket, such as the calibration slot, is cleared but not
                // reported.
                if (b == null) continue;
                FrameTimedMs += ms; FrameCallsTotal += calls;
                b.FrameMs = ms; b.TotalMs += ms; b.TotalCalls += calls;
                b.SecMs += ms; b.SecCalls += calls; if (ms > b.SecWorst) b.SecWorst = ms;
                FrameTouched.Add(b);
                var o = b.Owner;
                // InFrame makes sure an owner is added to FrameOwners only once, however many of
                // its buckets ran.
                if (!o.InFrame) { o.InFrame = true; FrameOwners.Add(o); }
                o.FrameMs += ms; o.SecCalls += calls; o.TotalCalls += calls;   // TotalMs rolls up in the loop below
            }
            _touchedN = 0;
            // Owner totals and worst frame are updated after all its buckets are summed, so
            // SecWorst is the worst whole-frame cost per owner, not per bucket.
            foreach (var o in FrameOwners)
            {
                o.InFrame = false;
                o.TotalMs += o.FrameMs; o.SecMs += o.FrameMs;
                if (o.FrameMs > o.SecWorst) o.SecWorst = o.FrameMs;
            }
        }

        /// <summary>Once a second: per-frame and per-second averages and the worst frame of the last 10 s.</summary>
        public static void RollSecond(double seconds, int frames)
        {
            // Zero or negative inputs are treated as 1 so the divisions stay finite.
            if (frames <= 0) frames = 1;
            if (seconds <= 0) seconds = 1.0;
            long calls = 0;
            // Each bucket and owner writes this second's worst into the ring, and Worst10s is the
            // maximum of all ten entries.
            _worstPos = (_worstPos + 1) % 10;
            foreach (var b in Buckets)
            {
                b.WorstRing[_worstPos] = b.SecWorst;
                b.LastSecMsPerFrame = b.SecMs / frames;
                b.LastSecCallsPerSec = b.SecCalls / seconds;
                double worst = 0;
                for (int i = 0; i < 10; i++) if (b.WorstRing[i] > worst) worst = b.WorstRing[i];
                b.Worst10s = worst;
                calls += b.SecCalls;
                b.SecMs = 0; b.SecCalls = 0; b.SecWorst = 0;
            }
            foreach (var o in Owners)
            {
                o.WorstRing[_worstPos] = o.SecWorst;
                o.LastSecMsPerFrame = o.SecMs / frames;
                o.LastSecCallsPerSec = o.SecCalls / seconds;
                double worst = 0;
                for (int i = 0; i < 10; i++) if (o.WorstRing[i] > worst) worst = o.WorstRing[i];
                o.Worst10s = worst;
                o.SecMs = 0; o.SecCalls = 0; o.SecWorst = 0;
            }
            // Only bucket calls are summed, so owner calls are not counted twice.
            SecCallsPerFrame = (double)calls / frames;
        }

        /// <summary>
        /// Clears totals and rolling stats without touching patches or the plan.
        /// </summary>
        public static void ResetSession()
        {
            foreach (var b in Buckets)
            {
                b.TotalMs = 0; b.TotalCalls = 0;
                b.LastSecMsPerFrame = 0; b.LastSecCallsPerSec = 0; b.Worst10s = 0;
                b.FrameMs = 0; b.SecMs = 0; b.SecCalls = 0; b.SecWorst = 0;
                Array.Clear(b.WorstRing, 0, 10);
                b.IntervalBase = 0;
            }
            foreach (var o in Owners)
            {
                o.TotalMs = 0; o.TotalCalls = 0;
                o.LastSecMsPerFrame = 0; o.LastSecCallsPerSec = 0; o.Worst10s = 0;
                o.FrameMs = 0; o.SecMs = 0; o.SecCalls = 0; o.SecWorst = 0;
                Array.Clear(o.WorstRing, 0, 10);
                o.IntervalBase = 0;
            }
            // Drops ticks gathered since the last EndFrame so they do not leak into the new
            // session.
            for (int i = 0; i < _touchedN; i++) { FrameTicks[_touched[i]] = 0; FrameCalls[_touched[i]] = 0; }
            _touchedN = 0;
            FrameTouched.Clear(); FrameOwners.Clear();
        }

        /// <summary>
        /// Estimated per-frame cost the wrappers add on, from last second's call rate.
        /// </summary>
        public static double OverheadMsPerFrame => SecCallsPerFrame * OverheadMsPerCall;

        /// <summary>Fills <paramref name="into"/> with the items of largest key above <paramref name="min"/>,
        /// largest first, and returns how many were filled.</summary>
        public static int Top<T>(IList<T> src, T[] into, Func<T, double> key, double min = 0.0001) where T : class
        {
            // Insertion into a fixed array: with cap 3 and keys 5, 9, 1, 7 the result is 9, 7, 5
            // and 3 is returned.
            int n = 0, cap = into.Length;
            for (int i = 0; i < cap; i++) into[i] = null;
            for (int i = 0; i < src.Count; i++)
            {
                var item = src[i];
                double v = key(item);
                if (v <= min) continue;
                // When the array is full, an item not larger than the smallest kept one is
                // skipped.
                if (n == cap && v <= key(into[cap - 1])) continue;
                if (n < cap) n++;
                int j = n - 1;
                // The strict less-than keeps an earlier item ahead of a later one with an equal
                // key.
                for (; j > 0 && key(into[j - 1]) < v; j--) into[j] = into[j - 1];
                into[j] = item;
            }
            return n;
        }

        /// <summary>
        /// One planned patch: target method, bucket index or -1, the prefix/postfix pair, and the
        /// priority used for ordering.
        /// </summary>
        struct Job
        {
            public MethodBase M;
            public int Bucket;
            public HarmonyMethod Pre;
            public HarmonyMethod Post;
            public byte Prio;
        }
    }
}
