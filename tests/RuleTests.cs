/*
 * Calls the plug-in's building blocks directly, without the host example. It covers key combo
 * parsing and matching, the JSON line writer, the Top selection used for rankings, the grouping of
 * engine loop steps, the log spam counter and the frame low calculation. Each test feeds fixed
 * inputs and checks exact results, so the numbers in the asserts state the rules themselves.
 */
using System.Collections.Generic;
using BepInEx.Logging;
using UnityEngine.InputSystem;

namespace PerfWatcher.Tests
{
    /// <summary>Rules the jobs rest on, called in process.</summary>
    public class RuleTests
    {
        [Fact]
        public void ComboParseReadsModifiersDigitsAndKeepsTheFallback()
        {
            // Key names and modifiers are read without regard to case and printed in a canonical
            // form. A bare digit means the digit key. "None", or an unknown key name even with a
            // modifier, keeps the fallback.
            var c = Combo.Parse("ctrl+Alt+o", Key.P);
            Assert.Equal(Key.O, c.Key);
            Assert.True(c.Ctrl && c.Alt && !c.Shift);
            Assert.Equal("Ctrl+Alt+O", c.ToString());
            Assert.Equal(Key.Digit2, Combo.Parse("2", Key.P).Key);
            Assert.Equal(Key.P, Combo.Parse("None", Key.P).Key);
            Assert.Equal(Key.P, Combo.Parse("Shift+Nonsense", Key.P).Key);
            // Modifiers must match exactly: Shift+P does not fire while Ctrl is also held.
            var sp = Combo.Parse("Shift+P", Key.I);
            Assert.True(sp.ModsMatch(true, false, false));
            Assert.False(sp.ModsMatch(true, true, false));
        }

        [Fact]
        public void JsonWritesValidNumbersAndEscapes()
        {
            // Non-finite numbers are written as 0, so every line stays valid JSON. Other numbers
            // are rounded to at most two decimals with no trailing zeros: 3.14159 becomes 3.14 and
            // 2.0 becomes 2.
            Assert.Equal("0", Json.N(double.NaN));
            Assert.Equal("0", Json.N(double.PositiveInfinity));
            Assert.Equal("3.14", Json.N(3.14159));
            Assert.Equal("2", Json.N(2.0));
            // Quotes, backslashes and newlines are escaped, and other control characters such as
            // U+0001 are dropped.
            Assert.Equal("a\\\"b\\\\c\\n d", Json.Esc("a\"b\\c\n\u0001d"));
            var j = new Json();
            // Begin opens the line with the type t and the timestamp ts. Obj and Arr open nested
            // values that EndObj and EndArr close, and ItemPair writes a two-element array.
            string line = j.Begin("x", 1.5).Obj("o").I("i", 3).EndObj().Arr("a").ItemPair("p", 0.5).EndArr().End();
            Assert.Equal("{\"t\":\"x\",\"ts\":1.5,\"o\":{\"i\":3},\"a\":[[\"p\",0.5]]}", line);
        }

        [Fact]
        public void TopKeepsTheLargestAboveMinInOrder()
        {
            var src = new List<Owner>();
            // Values 5, 1, 7, 3, 7, 0.1 with a minimum of 0.5 and room for 3 give 7 (index 2), 7
            // (index 4) and 5 (index 0). 0.1 is below the minimum. With a minimum of 10 nothing
            // qualifies, so Top returns 0.
            foreach (var v in new[] { 5.0, 1.0, 7.0, 3.0, 7.0, 0.1 }) src.Add(new Owner { FrameMs = v, Name = v.ToString() });
            var into = new Owner[3];
            int n = ModTimer.Top(src, into, o => o.FrameMs, 0.5);
            Assert.Equal(3, n);
            Assert.Same(src[2], into[0]);   // ties keep the earlier item first
            Assert.Same(src[4], into[1]);
            Assert.Same(src[0], into[2]);
            Assert.Equal(0, ModTimer.Top(src, into, o => o.FrameMs, 10));
        }

        [Fact]
        public void PhaseStepsFallIntoTheirGroups()
        {
            Assert.Equal(PGroup.Wait, Phases.GroupOf("TimeUpdate.WaitForLastPresentationAndUpdateTime"));
            Assert.Equal(PGroup.Physics, Phases.GroupOf("FixedUpdate.PhysicsFixedUpdate"));
            Assert.Equal(PGroup.Scripts, Phases.GroupOf("Update.ScriptRunBehaviourUpdate"));
            Assert.Equal(PGroup.Netcode, Phases.GroupOf("EarlyUpdate.NetworkEarlyUpdate"));
            Assert.Equal(PGroup.Animation, Phases.GroupOf("PreLateUpdate.DirectorUpdateAnimationBegin"));
            Assert.Equal(PGroup.UI, Phases.GroupOf("PostLateUpdate.PlayerUpdateCanvases"));
            Assert.Equal(PGroup.Render, Phases.GroupOf("PostLateUpdate.UpdateAllRenderers"));
            Assert.Equal(PGroup.Loading, Phases.GroupOf("EarlyUpdate.UpdatePreloading"));
            Assert.Equal(PGroup.Audio, Phases.GroupOf("PostLateUpdate.UpdateAudio"));
            Assert.Equal(PGroup.Engine, Phases.GroupOf("EarlyUpdate.UpdateMainGameViewRect"));
        }

        [Fact]
        public void LogSpamNeedsThreeSecondsInARowAndIsReportedOnceAMinute()
        {
            var c = new LogCounter();
            var src = new ManualLogSource("Spammer");
            var guard = new ManualLogSource("NetSyncGuard");
            var reports = new List<(string src, bool again)>();
            // Logs the given number of lines from one source, then rolls the counter over at time
            // now and records every report the callback gives.
            void Second(int lines, double now)
            {
                for (int i = 0; i < lines; i++) c.LogEvent(null, new LogEventArgs("line " + i, LogLevel.Info, src));
                c.RollSecond(1, now, 20, (s, rate, sample, again) => reports.Add((s, again)));
            }
            // Counts of 30, 30, 5, 30, 30, then 30 at time 6: the third busy second in a row after
            // the quiet one brings the first report.
            Second(30, 1); Second(30, 2); Second(5, 3); Second(30, 4); Second(30, 5);
            Assert.Empty(reports);              // the quiet second broke the streak
            Second(30, 6);
            Assert.Equal(new[] { ("Spammer", false) }, reports);
            Second(30, 7); Second(30, 8);
            Assert.Single(reports);             // not again within a minute
            // At 67, more than a minute has passed since the report at 6, so the source is
            // reported again and marked as a repeat.
            Second(30, 67);
            Assert.Equal(("Spammer", true), reports[1]);
            Assert.Equal("Spammer", c.TopSource);

            // Only the warning about fixing an object counts as a fix; the info line from the same
            // source does not.
            c.LogEvent(null, new LogEventArgs("Fixed an object at 3", LogLevel.Warning, guard));
            c.LogEvent(null, new LogEventArgs("Checked 4 objects", LogLevel.Info, guard));
            Assert.Equal(1, c.NetSyncGuardFixes);
        }

        [Fact]
        public void FrameLowsComeFromTheSortedWindow()
        {
            var f = new FrameStats();
            // 100 frames 0.01 s apart, all 10 ms except one 100 ms frame at index 50, which is at
            // time 0.5.
            for (int i = 0; i < 100; i++) f.AddFrame(i == 50 ? 100f : 10f, i * 0.01, 1);
            // At time 0.99 all frames fall inside the 5 s window. The worst is 100 and the average
            // is (99 × 10 + 100) / 100 = 10.9.
            f.ComputeFrames(0.99, 1, 5);
            Assert.Equal(100, f.Worst5s);
            Assert.Equal(100, f.Low1Ms);        // index 99 of 100 sorted frames
            Assert.Equal(100, f.Low01Ms);
            Assert.Equal(10.9, f.AvgMs5s, 3);
            // Frames older than the window are left out.
            f.ComputeFrames(3.0, 3, 2.4);
            Assert.Equal(10, f.Worst5s);
        }
    }
}
