/*
 * Times each step of the engine's player loop by putting a mark system before and after it. The
 * first mark stores a Stopwatch timestamp in the step's slot, and the second adds the elapsed
 * ticks to that slot's accumulator. EndFrame, called once a frame, turns the ticks into this
 * frame's milliseconds per step and per group and adds them to the running sums. RollSecond
 * averages the second's sums over its frames, and ResetSession zeroes every figure for a new
 * session. Remove takes the marks out again by their type, and all figures are read by step index
 * below Count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.LowLevel;

namespace PerfWatcher
{
    /// <summary>
    /// Engine phase timing: a mark goes in before and after each step of the engine's player loop,
    /// so each step's wall time per frame is known by its "Stage.Step" name and rolls up into the
    /// ten groups of <see cref="PGroup"/>.
    /// </summary>
    internal static class Phases
    {
        /// <summary>
        /// Steps past the first 320 are left in the loop unwrapped and are not timed.
        /// </summary>
        public const int Max = 320;
        /// <summary>
        /// Converts Stopwatch ticks to milliseconds. At 10,000,000 ticks a second, one tick is
        /// 0.0001 ms.
        /// </summary>
        static readonly double TickMs = 1000.0 / Stopwatch.Frequency;

        public static bool Installed;
        public static string Error;
        public static int Count;
        public static readonly string[] Names = new string[Max];
        public static readonly string[] GroupNames = Enum.GetNames(typeof(PGroup));
        /// <summary>
        /// Holds each step's group as an int index into the ten-slot group arrays.
        /// </summary>
        static readonly int[] _group = new int[Max];

        /// <summary>
        /// FrameMs holds the last frame's times, LastSecMsPerFrame the average per frame over the
        /// last rolled second, and TotalMs the sum since ResetSession.
        /// </summary>
        public static readonly double[] FrameMs = new double[Max], LastSecMsPerFrame = new double[Max], TotalMs = new double[Max];
        /// <summary>
        /// GroupInterval is only added to in this class and is cleared only by ResetSession.
        /// </summary>
        public static readonly double[] GroupFrameMs = new double[10], GroupInterval = new double[10], GroupLastSec = new double[10];
        /// <summary>
        /// Raw ticks gathered since the last EndFrame. _start holds the timestamp of the step
        /// currently running.
        /// </summary>
        static readonly long[] _acc = new long[Max];
        static readonly long[] _start = new long[Max];
        static readonly double[] _sec = new double[Max];
        static readonly double[] _groupSec = new double[10];

        /// <summary>Marks are recognised by this type when the loop is restored.</summary>
        struct Mark { }

        /// <summary>
        /// Wraps every step one level below the stages. A step's own sub-systems stay inside it and
        /// are timed as part of it. Error is set, instead of an exception being thrown, when the
        /// loop cannot be wrapped.
        /// </summary>
        public static void Install()
        {
            // A second Install while the marks are in does nothing.
            if (Installed) return;
            Error = null;
            try
            {
                var root = PlayerLoop.GetCurrentPlayerLoop();
                if (root.subSystemList == null || root.subSystemList.Length == 0) { Error = "player loop is empty"; return; }
                int n = 0;
                // The stage array is copied, and its elements are structs, so an early return
                // leaves the engine's current loop untouched. Changes take effect only through
                // SetPlayerLoop.
                var stages = (PlayerLoopSystem[])root.subSystemList.Clone();
                for (int s = 0; s < stages.Length; s++)
                {
                    var steps = stages[s].subSystemList;
                    if (steps == null) continue;
                    string stage = stages[s].type != null ? stages[s].type.Name : "?";
                    // Each step becomes three entries: a start mark, the step and an end mark.
                    var wrapped = new List<PlayerLoopSystem>(steps.Length * 3);
                    foreach (var step in steps)
                    {
                        if (n >= Max) { wrapped.Add(step); continue; }
                        // i is copied into a local so each lambda captures its own index.
                        // Capturing n would give every mark n's final value.
                        int i = n++;
                        // For example, "Update.ScriptRunBehaviourUpdate" falls into the Scripts
                        // group.
                        Names[i] = stage + "." + (step.type != null ? step.type.Name : "?");
                        _group[i] = (int)GroupOf(Names[i]);
                        wrapped.Add(MarkSystem(() => _start[i] = Stopwatch.GetTimestamp()));
                        wrapped.Add(step);
                        // Elapsed ticks are added, not stored, so a step that runs several times
                        // in one frame, as fixed-update steps can, is summed.
                        wrapped.Add(MarkSystem(() => _acc[i] += Stopwatch.GetTimestamp() - _start[i]));
                    }
                    stages[s].subSystemList = wrapped.ToArray();
                }
                // With no steps, nothing is changed and Installed stays false.
                if (n == 0) { Error = "player loop has no steps"; return; }
                root.subSystemList = stages;
                Count = n;
                // Ticks left over from an earlier install are dropped before the new marks start
                // counting.
                Array.Clear(_acc, 0, Max);
                PlayerLoop.SetPlayerLoop(root);
                Installed = true;
            }
            catch (Exception e) { Error = e.GetType().Name + ": " + e.Message; Count = 0; }
        }

        /// <summary>
        /// The Mark type is the only thing Remove uses to recognise these systems.
        /// </summary>
        static PlayerLoopSystem MarkSystem(PlayerLoopSystem.UpdateFunction f) => new PlayerLoopSystem { type = typeof(Mark), updateDelegate = f };

        /// <summary>Takes the marks out of the current loop, so steps added since Install stay.</summary>
        public static void Remove()
        {
            // Installed is cleared before the restore is tried, so EndFrame stops reading even if
            // the restore fails. Names and Count keep their last values.
            if (!Installed) return;
            Installed = false;
            try
            {
                var root = PlayerLoop.GetCurrentPlayerLoop();
                var stages = root.subSystemList;
                // Marks are looked for only at the step level, where Install put them.
                for (int s = 0; stages != null && s < stages.Length; s++)
                {
                    var steps = stages[s].subSystemList;
                    if (steps == null) continue;
                    var kept = new List<PlayerLoopSystem>(steps.Length);
                    foreach (var step in steps) if (step.type != typeof(Mark)) kept.Add(step);
                    stages[s].subSystemList = kept.ToArray();
                }
                PlayerLoop.SetPlayerLoop(root);
            }
            catch (Exception e) { Error = e.GetType().Name + ": " + e.Message; }
        }

        internal static PGroup GroupOf(string name)
        {
            // The stage part before the first dot is dropped, or nothing is dropped when there is
            // no dot. The tests run in order and the first match wins, so a step named
            // "RenderWaitForPresent" counts as Wait, not Render.
            string n = name.Substring(name.IndexOf('.') + 1);
            if (Has(n, "Network")) return PGroup.Netcode;
            if (Has(n, "Wait")) return PGroup.Wait;
            if (Has(n, "Physics") || Has(n, "Cloth")) return PGroup.Physics;
            if (Has(n, "Audio")) return PGroup.Audio;
            if (Has(n, "Animat") || Has(n, "Director") || Has(n, "Constraint")) return PGroup.Animation;
            if (Has(n, "Canvas") || Has(n, "GUI") || Has(n, "UIElements")) return PGroup.UI;
            if (Has(n, "Render") || Has(n, "Camera") || Has(n, "Present") || Has(n, "Draw") || Has(n, "Graphics") || Has(n, "Light") || Has(n, "Texture")) return PGroup.Render;
            if (Has(n, "Preload") || Has(n, "Loading") || Has(n, "Async") || Has(n, "Streaming")) return PGroup.Loading;
            if (Has(n, "Script") || Has(n, "Behaviour") || Has(n, "Coroutine")) return PGroup.Scripts;
            return PGroup.Engine;
        }

        static bool Has(string s, string part) => s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>The time each step took since the last end of frame becomes this frame's.</summary>
        public static void EndFrame()
        {
            // A frame's time is ticks times TickMs: 50,000 ticks at 10,000,000 ticks a second
            // gives 5 ms. Each accumulator is zeroed as it is read.
            if (!Installed) return;
            // The group totals are rebuilt from the steps every frame.
            Array.Clear(GroupFrameMs, 0, 10);
            for (int i = 0; i < Count; i++)
            {
                double ms = _acc[i] * TickMs;
                _acc[i] = 0;
                FrameMs[i] = ms; _sec[i] += ms; TotalMs[i] += ms;
                GroupFrameMs[_group[i]] += ms;
            }
            for (int g = 0; g < 10; g++) { _groupSec[g] += GroupFrameMs[g]; GroupInterval[g] += GroupFrameMs[g]; }
        }

        public static void RollSecond(int frames)
        {
            // A frame count of zero or less is treated as 1, so the sums are reported whole
            // instead of dividing by zero. For example, 120 ms over 60 frames gives 2 ms per
            // frame.
            if (frames <= 0) frames = 1;
            for (int i = 0; i < Count; i++) { LastSecMsPerFrame[i] = _sec[i] / frames; _sec[i] = 0; }
            for (int g = 0; g < 10; g++) { GroupLastSec[g] = _groupSec[g] / frames; _groupSec[g] = 0; }
        }

        public static void ResetSession()
        {
            // Installed, Count, Names and the groups stay as they are, so timing goes on with the
            // same steps.
            foreach (var a in new[] { FrameMs, LastSecMsPerFrame, TotalMs, _sec }) Array.Clear(a, 0, Max);
            foreach (var a in new[] { GroupFrameMs, GroupInterval, GroupLastSec, _groupSec }) Array.Clear(a, 0, 10);
            Array.Clear(_acc, 0, Max);
        }

        /// <summary>As ModTimer.Top, for step indexes: the largest values above min, largest first.</summary>
        public static int Top(double[] src, int[] into, double min)
        {
            // Keeps into sorted with the largest value first, by insertion, and returns how many
            // slots are filled. For src {3,9,1,7}, into of length 2 and min 2, the result is into
            // [1,3] with 2 returned. Equal values keep the lower index first. When into is full, a
            // value equal to its smallest is skipped. Slots from n onward keep old contents.
            int n = 0, cap = into.Length;
            for (int i = 0; i < Count; i++)
            {
                double v = src[i];
                if (v <= min) continue;
                if (n == cap && v <= src[into[cap - 1]]) continue;
                if (n < cap) n++;
                int j = n - 1;
                for (; j > 0 && src[into[j - 1]] < v; j--) into[j] = into[j - 1];
                into[j] = i;
            }
            return n;
        }
    }
}
