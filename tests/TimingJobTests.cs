/*
 * Checks per-mod timing end to end and at the level of its rules: the Lite and Full scopes, extra
 * methods named in config, timing turned off, RPC handler wrapping and the network page. The
 * script tests add a cost to NetSyncGuard with `cost` and parse the Mods, Hotspots and summary
 * pages with regexes. They also read the own, top and timing fields of the sum, snapshot,
 * session_end and timing lines. The last two tests call ModTimer and RpcWrap directly. One checks
 * that nested Enter/Exit calls charge a slot only its own time. The other checks that wrapping and
 * restoring the netcode RPC table leaves only the original or newly registered handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Unity.Netcode;

namespace PerfWatcher.Tests
{
    /// <summary>Per-mod timing (Lite, Full, ExtraMethods, off), RPC handler timing and network stats,
    /// each run from the host example with the NetSyncGuard stand-in costing what `cost` sets.</summary>
    public class TimingJobTests
    {
        const string Fast = "[Log]\nSummaryIntervalSeconds = 1\n";

        /// <summary>
        /// The own and top arrays hold [name, value] pairs. Names lists the first elements, and
        /// Value returns the number for one name, throwing if that name is absent.
        /// </summary>
        static List<string> Names(JsonElement arr) => arr.EnumerateArray().Select(e => e[0].GetString()).ToList();

        static double Value(JsonElement arr, string name) => arr.EnumerateArray().First(e => e[0].GetString() == name)[1].GetDouble();

        /// <summary>
        /// Parses a regex group with the invariant culture, so "2.5" reads the same under any
        /// machine locale.
        /// </summary>
        static double Num(Match m, int g) => double.Parse(m.Groups[g].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void LiteTimingListsTheModAtItsCostWithItsBucketsAndLogsIt()
        {
            // Dumps in order: the Mods page while warming up, the Mods page after 300 frames,
            // Hotspots, and finally Summary, after two more presses wrap past the skipped Network
            // page.
            var r = HostRun.Run("frames 5 5\ncost NetSyncGuard 3\nkey P\nframes 2 5\nkey Shift+P\nframes 2 5\ngui\nframes 300 8\ngui\n" +
                "key Shift+P\nframes 2 5\ngui\nkey Shift+P\nframes 2 5\nkey Shift+P\nframes 2 5\ngui\nkey P\nframes 2 5\n", Fast);

            // Right after start, patching is still in progress, and the page reports how many
            // methods are done out of the total.
            Assert.Matches(@"Warming up: patched \d+ of \d+ methods", r.Guis()[0]);
            var mods = r.Guis()[1];
            Assert.DoesNotContain("Warming up", mods);
            // Groups: 1 is ms per frame, 2 is the share of the frame, 3 is calls per second, 4 is
            // the worst frame. Each is checked loosely because it comes from real clock time.
            var row = Regex.Match(mods, @"\| NetSyncGuard +<color=#\w+> +([\d.]+)</color> +([\d.]+) +(\d+)<color=#\w+> +([\d.]+)</color>");
            Assert.True(row.Success, mods);
            Assert.InRange(Num(row, 1), 2.4, 9);          // ms a frame, about the 3 ms set
            Assert.InRange(Num(row, 2), 1, 100);          // % of the frame
            Assert.True(Num(row, 3) > 50);                // calls/s: three calls a frame
            Assert.True(Num(row, 4) >= 0.9);              // worst frame
            // Time that no mod owns is given a row of its own. Plug-ins with nothing timed are
            // counted rather than listed.
            Assert.Matches(@"untimed \(engine, render, wait\) +[\d.]+ +[\d.]+", mods);
            Assert.True(int.Parse(Regex.Match(mods, @"(\d+) plugins with nothing timed").Groups[1].Value) >= 1, mods);

            var hot = r.Guis()[2];
            // Hotspot names take the form "owner: kind target"; here they are the mod's script, a
            // patch and a coroutine.
            foreach (var b in new[] { "NetSyncGuard: script Plugin", "NetSyncGuard: patch StartOfRound.Update", "NetSyncGuard: coroutine Plugin.Watch" })
                Assert.Contains(b, hot);
            Assert.Matches(@"Mods: NetSyncGuard <color=#\w+>[\d.]+</color>", r.Guis()[3]);

            // The last sum that lists the mod reports its cost in the same range as the page.
            var sum = r.Of("sum").Last(s => s.TryGetProperty("own", out var o) && Names(o).Contains("NetSyncGuard"));
            Assert.InRange(Value(sum.GetProperty("own"), "NetSyncGuard"), 2.4, 9);
            Assert.Contains("NetSyncGuard: coroutine Plugin.Watch", Names(sum.GetProperty("top")));
            var end = Assert.Single(r.Of("session_end"));
            Assert.Contains("NetSyncGuard", Names(end.GetProperty("own")));
            Assert.Contains("NetSyncGuard: patch StartOfRound.Update", Names(end.GetProperty("top")));
            Assert.True(end.GetProperty("timingCostMs").GetDouble() >= 0);
            var timing = Assert.Single(r.Of("timing"));
            // The timing line counts owners, patched methods and errors. biasUs and callUs must
            // not be negative.
            Assert.True(timing.GetProperty("owners").GetInt32() >= 1);
            Assert.True(timing.GetProperty("methods").GetInt32() >= 3);
            Assert.Equal(0, timing.GetProperty("errors").GetInt32());
            Assert.True(timing.GetProperty("biasUs").GetDouble() >= 0 && timing.GetProperty("callUs").GetDouble() >= 0);
        }

        [Fact]
        public void FullScopeTimesGameDunGenAndNetcodeAndAGenerationStutterNamesThem()
        {
            // Full scope adds the game, DunGen and Netcode as owners. Spawning, an RPC and
            // despawning 300 network objects, level generation on landing and spawning 300 enemies
            // each produce a named hotspot. The 15 ms threshold makes the generation frames count
            // as long.
            var r = HostRun.Run("moon Rend\nkey P\nframes 120 5\nspawn netobject 300\nrpc AddTextMessageServerRpc 300\nframes 5 5\n" +
                "despawn netobject 300\nframes 5 5\nlever\nframes 220 5\nspawn enemy 300 Bracken\nframes 220 5\nkey Ctrl+P\nframes 2 5\nkey Shift+P\nframes 2 5\ngui\nkey P\nframes 2 5\n",
                "[Timing]\nScope = Full\n[Log]\nStutterThresholdMs = 15\n");

            var mods = r.Guis()[0];
            foreach (var o in new[] { "[Game]", "[DunGen]", "[Netcode]" }) Assert.Contains(o, mods);
            var snap = Assert.Single(r.Of("snapshot"));
            var top = Names(snap.GetProperty("top"));
            foreach (var b in new[] { "Game: RoundManager.GenerateNewFloor", "DunGen: coroutine DungeonGenerator.OuterGenerate",
                "Netcode: message processing", "Netcode: spawn objects", "Netcode: despawn objects", "Game: spawn/init EnemyAI" })
                Assert.Contains(b, top);
            // The landing episode's worst frame lists a game or DunGen hotspot among its top
            // costs.
            var landing = r.Of("episode").First(e => e.GetProperty("name").GetString() == "landing");
            Assert.True(landing.GetProperty("long").GetInt32() >= 1);
            var worst = Names(landing.GetProperty("worstFrame").GetProperty("top"));
            Assert.Contains(worst, b => b.StartsWith("DunGen: ") || b.StartsWith("Game: "));
        }

        [Fact]
        public void ExtraMethodsAreTimedUnderTheirOwnerAndBadEntriesSkipped()
        {
            // Entries are split on ';' and trimmed. 'Type:Method' is timed under the type's owner,
            // and game types go under Game. 'Plugin:Burn:Late' has an extra part and 'Plugin.Burn'
            // has no colon; neither is timed, and the error count stays 0.
            var r = HostRun.Run("cost NetSyncGuard 3\nkey P\nframes 150 5\nspawn enemy 20 Bracken\nrpc RequestAnchorServerRpc 3\nframes 150 8\nkey Ctrl+P\nframes 2 5\nkey P\nframes 2 5\n",
                "[Timing]\nExtraMethods = NetSyncGuard.GuardLink:RequestAnchorServerRpc; RoundManager:SpawnEnemyGameObject ;NetSyncGuard.Plugin:Burn:Late;NetSyncGuard.Plugin.Burn\n");

            var top = Assert.Single(r.Of("snapshot")).GetProperty("top");
            Assert.Contains("NetSyncGuard: GuardLink.RequestAnchorServerRpc", Names(top));
            Assert.Contains("Game: RoundManager.SpawnEnemyGameObject", Names(top));
            // The two bad entries name the mod's costly Burn: timed, it would take the cost off its callers.
            Assert.DoesNotContain(Names(top), b => b.Contains("Burn"));
            // Burn's cost stays with the script that calls it, at 0.8 ms or more.
            Assert.True(Value(top, "NetSyncGuard: script Plugin") >= 0.8);
            Assert.Equal(0, Assert.Single(r.Of("timing")).GetProperty("errors").GetInt32());
        }

        [Fact]
        public void WithPerModTimingOffNothingIsTimedAndThePagesSaySo()
        {
            // With PerModTiming = false, every page says so and the scope is logged as off. No
            // timing line is written, the snapshot's owner and top arrays are empty, and the end
            // line has no own field.
            var r = HostRun.Run("cost NetSyncGuard 3\nkey P\nframes 150 8\ngui\nkey Shift+P\nframes 2 5\ngui\nkey Shift+P\nframes 2 5\ngui\n" +
                "key Ctrl+P\nframes 2 5\nkey P\nframes 2 5\n", Fast + "[Timing]\nPerModTiming = false\n");

            Assert.Contains("Mods: <color=#9A9A9A>timing off in config</color>", r.Guis()[0]);
            Assert.Contains("Per-mod timing is off (PerModTiming in talvotor.perfwatcher.cfg)", r.Guis()[1]);
            Assert.Contains("nothing timed yet", r.Guis()[2]);
            Assert.Equal("off", r.Of("session_start")[0].GetProperty("scope").GetString());
            Assert.Empty(r.Of("timing"));
            var snap = Assert.Single(r.Of("snapshot"));
            Assert.Equal(0, snap.GetProperty("owners").GetArrayLength());
            Assert.Equal(0, snap.GetProperty("top").GetArrayLength());
            Assert.False(r.Of("session_end")[0].TryGetProperty("own", out _));
        }

        [Fact]
        public void RpcHandlersAreTimedUnderTheirOwnersAndPutBackAtTheEnd()
        {
            const string Session = "key P\nframes 100 5\nrpc AddTextMessageServerRpc 2000\nrpc RequestAnchorServerRpc 20\nframes 220 5\nkey Ctrl+P\nframes 2 5\nkey P\nframes 5 5\n";
            var r = HostRun.Run(Session + Session);

            // A session shorter than ten seconds goes on in the previous session's file.
            var lines = r.Lines();
            // Indexes of the session_start lines, with the line count appended as an end marker,
            // so each neighbouring pair bounds one session. Two sessions give three entries.
            var starts = lines.Select((l, i) => (l, i)).Where(x => x.l.GetProperty("t").GetString() == "session_start").Select(x => x.i).Append(lines.Count).ToList();
            Assert.Equal(3, starts.Count);
            var wrapped = new List<int>();
            for (int k = 0; k < 2; k++)
            {
                var session = lines.GetRange(starts[k], starts[k + 1] - starts[k]);
                // Records each session's wrapped RPC handler count from its timing line.
                wrapped.Add(session.Single(l => l.GetProperty("t").GetString() == "timing").GetProperty("rpcHandlers").GetInt32());
                var top = Names(session.Single(l => l.GetProperty("t").GetString() == "snapshot").GetProperty("top"));
                Assert.Contains("Game: rpc AddTextMessageServerRpc", top);
                Assert.Contains("NetSyncGuard: rpc RequestAnchorServerRpc", top);
            }
            Assert.True(wrapped[0] >= 2);
            // A wrapper left in the table has no owner and would not be wrapped again.
            Assert.Equal(wrapped[0], wrapped[1]);
            Assert.Contains("[Warning:NetSyncGuard] Fixed an object", r.Output);
        }

        [Fact]
        public void NetworkPageShowsHostAndClientStatsAndSaysWhenNotInMultiplayer()
        {
            // Two players join with RTTs of 80 and 150. Four Shift+P presses reach page 5, which
            // exists only in multiplayer, and then five rounds each spawn 4 and despawn 2 network
            // objects.
            var s = new StringBuilder("key P\nframes 10 10\njoin Alice 80\njoin Bob 150\nrpc RequestAnchorServerRpc 3\nframes 30 10\n");
            for (int i = 0; i < 4; i++) s.Append("key Shift+P\nframes 2 10\n");
            for (int i = 0; i < 5; i++) s.Append("spawn netobject 4\ndespawn netobject 2\nframes 30 10\n");
            s.Append("gui\nkey Ctrl+P\nframes 2 10\nleave Alice\nleave Bob\nframes 80 10\ngui\nclient 120\nframes 120 10\ngui\nkey Ctrl+P\nframes 2 10\nkey P\nframes 2\n");
            var r = HostRun.Run(s.ToString(), Fast);

            // Dump 0 is taken as host with three players, dump 1 after both players leave, and
            // dump 2 as a client with a host RTT of 120.
            var host = r.Guis()[0];
            Assert.Contains("5/5 Network", host);
            Assert.Contains("host · 3 players", host);
            Assert.Matches(@"RTT Alice <color=#\w+>80</color> ms", host);
            Assert.Matches(@"RTT Bob <color=#\w+>150</color> ms", host);
            var rates = Regex.Match(host, @"Spawned NetworkObjects (\d+)  spawns ([\d.]+)/s  despawns ([\d.]+)/s");
            Assert.True(rates.Success, host);
            Assert.True(Num(rates, 1) > 10 && Num(rates, 2) > 0 && Num(rates, 3) > 0, host);
            Assert.Matches(@"NetSyncGuard fixes this session: <color=#\w+>2</color>", host);
            Assert.Contains("Not in a multiplayer game.", r.Guis()[1]);
            var client = r.Guis()[2];
            Assert.Contains("client · 2 players", client);
            Assert.Matches(@"RTT to host <color=#\w+>120</color> ms", client);

            var snaps = r.Of("snapshot");
            var net = snaps[0].GetProperty("net");
            Assert.True(net.GetProperty("mp").GetBoolean());
            // The snapshot holds each client's RTT under "rtt " plus the name. As a client, it has
            // one rtt for the host.
            Assert.Equal(80, net.GetProperty("rtt Alice").GetDouble());
            Assert.Equal(150, net.GetProperty("rtt Bob").GetDouble());
            Assert.Equal(2, net.GetProperty("nsgFixes").GetInt32());
            Assert.True(net.GetProperty("spawned").GetInt32() > 10);
            Assert.Equal(120, snaps[1].GetProperty("net").GetProperty("rtt").GetDouble());
            var rtts = r.Of("sum").Where(x => x.TryGetProperty("rtt", out _)).Select(x => x.GetProperty("rtt").GetDouble()).ToList();
            Assert.Contains(150.0, rtts);   // the worst client as host
            Assert.Contains(120.0, rtts);   // the host as client
        }

        // ---- rules ----

        [Fact]
        public void ExitChargesEachCallOnlyItsOwnTime()
        {
            // Two slots of ModTimer's per-frame arrays, one for the outer call and one for the
            // inner call.
            const int Outer = 1020, Inner = 1021;
            // Busy-waits so that time passes on the clock that Enter and Exit read, and returns
            // the exact time spent.
            static double Spin(double ms) { var sw = Stopwatch.StartNew(); while (sw.Elapsed.TotalMilliseconds < ms) { } return sw.Elapsed.TotalMilliseconds; }
            // Converts a slot's ticks for this frame to ms using Stopwatch.Frequency.
            static double Ms(int slot) => ModTimer.FrameTicks[slot] * 1000.0 / Stopwatch.Frequency;
            // Marks this thread as the main one and sets Active before any Enter. The finally
            // block turns timing off again and ends the frame.
            ModTimer.MarkMainThread();
            ModTimer.Active = true;
            try
            {
                // Each Enter returns a handle that the matching Exit takes back. The calls nest as
                // outer, then inner, then an unrecorded call, and are closed in reverse order.
                int o = ModTimer.Enter();
                double a = Spin(3);
                int i = ModTimer.Enter();
                double b = Spin(4);
                int u = ModTimer.Enter();             // a nested call with no slot: not recorded, still not its parent's own time
                double c = Spin(3);
                ModTimer.Exit(-1, u);
                ModTimer.Exit(Inner, i);
                double d = Spin(2);
                ModTimer.Exit(Outer, o);
                // The inner slot gets its own b of about 4 ms, with its child's c of about 3 ms
                // removed and at most half of c allowed for overhead. The outer slot gets a + d,
                // about 3 + 2 = 5 ms, without the 7 ms spent in its children.
                Assert.InRange(Ms(Inner), b, b + c / 2);
                Assert.InRange(Ms(Outer), a + d, a + d + (b + c) / 2);
                Assert.Equal(1, ModTimer.FrameCalls[Inner]);
                Assert.Equal(1, ModTimer.FrameCalls[Outer]);
            }
            finally
            {
                ModTimer.Active = false;
                ModTimer.EndFrame();
            }
        }

        [Fact]
        public void RpcWrapRestoreBringsBackTheOriginalsButKeepsAHandlerRegisteredSince()
        {
            // The RPC tables are private statics of NetworkManager, reached by reflection. Running
            // HUDManager's static constructor fills in its handlers, so one real handler can be
            // taken from the table.
            var table = (IDictionary)typeof(NetworkManager).GetField("__rpc_func_table", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var names = (IDictionary)typeof(NetworkManager).GetField("__rpc_name_table", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(HUDManager).TypeHandle);
            var original = (Delegate)table.Keys.Cast<object>().Select(k => table[k]).First(h => ((Delegate)h).Method.DeclaringType == typeof(HUDManager));
            // Two extra keys point at that handler under test names. The finally block removes
            // them again, so the shared tables end as they began.
            const uint A = 0xF00D0001, B = 0xF00D0002;
            table[A] = original; names[A] = "RuleA";
            table[B] = original; names[B] = "RuleB";
            try
            {
                // Scan replaces each handler with a wrapper of the same delegate type and adds a
                // Game bucket named after the RPC.
                RpcWrap.Scan();
                var wrapper = (Delegate)table[A];
                Assert.NotSame(original, wrapper);
                Assert.Equal(original.GetType(), wrapper.GetType());
                Assert.Null(wrapper.Method.DeclaringType);   // a wrapper has no timing owner of its own
                Assert.Contains(ModTimer.Buckets, b => b.Full == "Game: rpc RuleA");
                // B is replaced after the scan, as a re-registration would do. Restore must keep
                // that newer handler and put back only the handlers its wrappers still hold.
                var since = Delegate.CreateDelegate(original.GetType(), original.Method);   // the game registers its handler again
                table[B] = since;
                RpcWrap.Restore();
                Assert.Same(original, table[A]);
                Assert.Same(since, table[B]);
                // No wrapper delegate is left in the table, and the wrapped count is back to 0.
                Assert.DoesNotContain(table.Values.Cast<Delegate>(), h => h.Method.DeclaringType == null);
                Assert.Equal(0, RpcWrap.Wrapped);
            }
            finally
            {
                table.Remove(A); table.Remove(B); names.Remove(A); names.Remove(B);
            }
        }
    }
}
