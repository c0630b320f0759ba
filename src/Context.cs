/*
 * Tracks what the game is doing, for the overlay and the log, and turns changes in that state into
 * named events. Poll runs once per frame: it compares the round manager, StartOfRound and local
 * player against cached copies and emits events that also open or close episodes on the runner's
 * state. Dungeon generation arrives through a status callback on the current generator, but its
 * end is only recorded as pending there; EndFrame reports it, then clears FrameEvents, so frame
 * consumers must read FrameEvents before EndFrame. Start must run before Poll, and Stop removes
 * every hook that Start and Poll added.
 */
using System;
using System.Reflection;
using System.Text;
using BepInEx;
using DunGen;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PerfWatcher
{
    // What the game is doing right now, plus the events that start, branch and end an episode.
    // Observed through scene and DunGen status hooks and a once-per-frame state read.
    internal sealed class Context
    {
        // SizeMult is the generator's input parameter (LengthMultiplier), as requested, not a
        // measurement of the dungeon that resulted.
        public string Scene = "?", Moon = "", Interior = "", Weather = "", Location = "", Clock = "";
        /// <summary>
        /// Set to 0 while in orbit, and Short prints it only when it is above zero.
        /// </summary>
        public float SizeMult;
        /// <summary>
        /// Role is one of "offline", "host", "client" or "server"; Phase is "menu" before a round
        /// exists, otherwise an orbit or landing stage worked out in RefreshNames.
        /// </summary>
        public string Role = "offline", Phase = "";
        /// <summary>
        /// Includes the host: connectedPlayersAmount plus one, so it is 1 when alone or in the
        /// menu.
        /// </summary>
        public int Players = 1;
        public bool Multiplayer;
        /// <summary>
        /// Generating stays true from gen_start until the EndFrame that reports gen_end, not until
        /// the callback's end status.
        /// </summary>
        public bool Generating;
        /// <summary>
        /// Seconds on the runner's clock; the generation duration in ms is derived from it later.
        /// </summary>
        public double GenStart;
        /// <summary>
        /// Both are reset at gen_start and reported in gen_end as "long" and "worst".
        /// </summary>
        public int GenStutters;
        public double GenWorst;

        /// <summary>
        /// Supplies the clock (Now) and the episode state (St) that events attach to.
        /// </summary>
        private readonly Runner _r;
        /// <summary>
        /// Stops a second Start from adding the scene handlers twice.
        /// </summary>
        private bool _subscribed;
        /// <summary>
        /// The generator whose status event is currently hooked; Poll swaps it when the round
        /// manager's generator changes.
        /// </summary>
        private DungeonGenerator _gen;
        /// <summary>
        /// Values from the previous Poll; a difference from the live value is what triggers an
        /// event.
        /// </summary>
        private bool _hasRound, _landed, _leaving, _orbit, _inside, _inShip, _dead;
        private SelectableLevel _level;
        /// <summary>
        /// -1 means no baseline yet, so the first value read is stored without raising a join,
        /// leave or spawn event.
        /// </summary>
        private int _players = -1, _enemies = -1;
        /// <summary>
        /// Next Now values at which the names and the settings are read again.
        /// </summary>
        private double _nextNames, _nextSettings;
        /// <summary>
        /// Set when generation ends, or when the wait gives up, and consumed by the next EndFrame.
        /// </summary>
        private bool _genEndPending;
        private double _genMs;
        private string _genStatus, _genFlow;
        private string _settings;
        /// <summary>
        /// Static, so the cache is shared by every Context instance.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, string> _weatherNames = new System.Collections.Generic.Dictionary<int, string>();

        // Events the current frame accounted for, so the stutter formula knows what is explained.
        public readonly System.Collections.Generic.List<string> FrameEvents = new System.Collections.Generic.List<string>();

        public Context(Runner r) { _r = r; }

        /// <summary>
        /// Resets the baselines so that a restart does not report the old round's values as
        /// changes.
        /// </summary>
        public void Start()
        {
            if (!_subscribed)
            {
                SceneManager.sceneLoaded += OnSceneLoaded;
                SceneManager.sceneUnloaded += OnSceneUnloaded;
                _subscribed = true;
            }
            // Picks up the scene already active, since the sceneLoaded handler only sees later
            // loads.
            Scene = SceneManager.GetActiveScene().name;
            _players = -1; _enemies = -1; _level = null; _hasRound = false;
            _settings = null; // first poll establishes the baseline: never log the empty->real transition
            RefreshNames();
            // Settings are read here, so the first Poll compares against this value instead of
            // logging a change.
            _settings = SettingsString();
        }

        /// <summary>
        /// A generation still in progress is dropped without a gen_end event.
        /// </summary>
        public void Stop()
        {
            if (_subscribed)
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
                SceneManager.sceneUnloaded -= OnSceneUnloaded;
                _subscribed = false;
            }
            Unhook();
            Generating = false;
            _genEndPending = false;
        }

        private void Unhook()
        {
            if (_gen != null)
            {
                // The handler is removed inside a try, so a destroyed generator cannot stop the
                // reference being cleared.
                try { _gen.OnGenerationStatusChanged -= OnGenStatus; } catch { }
                _gen = null;
            }
        }

        /// <summary>
        /// Every load emits an event, but only a single-mode load changes Scene; additive loads
        /// leave it as it was.
        /// </summary>
        private void OnSceneLoaded(Scene s, LoadSceneMode mode)
        {
            try
            {
                // Only a single-mode load replaces the active scene.
                if (mode == LoadSceneMode.Single) Scene = s.name;
                Event("scene_loaded", "\"name\":\"" + Json.Esc(s.name) + "\",\"mode\":\"" + mode + "\"");
            }
            catch { }
        }

        private void OnSceneUnloaded(Scene s)
        {
            try { Event("scene_unloaded", "\"name\":\"" + Json.Esc(s.name) + "\""); }
            catch { }
        }

        /// <summary>
        /// Acts as a small state machine: the first status that is neither an end nor NotStarted
        /// opens a generation, and repeated progress statuses are ignored. Complete or Failed
        /// closes it only if one is open; an end with nothing open is ignored.
        /// </summary>
        private void OnGenStatus(DungeonGenerator g, GenerationStatus status)
        {
            try
            {
                bool end = status == GenerationStatus.Complete || status == GenerationStatus.Failed;
                if (!end && status != GenerationStatus.NotStarted && !Generating)
                {
                    Generating = true;
                    GenStart = _r.Now;
                    GenStutters = 0;
                    GenWorst = 0;
                    // Clears an end left over from an earlier generation that EndFrame has not
                    // reported yet.
                    _genEndPending = false;
                    _genFlow = SafeName(g.DungeonFlow);
                    Event("gen_start", "\"flow\":\"" + Json.Esc(_genFlow) + "\",\"size\":" + Json.N(g.LengthMultiplier));
                }
                else if (end && Generating)
                {
                    // Example: GenStart 10.0 and an end at 13.2 gives 3200 ms.
                    _genMs = (_r.Now - GenStart) * 1000.0;
                    _genStatus = status.ToString();
                    // Generating stays true here, so the 120 s timeout in Poll does not fire while
                    // the end is waiting for EndFrame.
                    _genEndPending = true;
                }
            }
            catch { }
        }

        public void EndFrame()
        {
            if (_genEndPending)
            {
                _genEndPending = false;
                Generating = false;
                // Resolved only now, after generation has ended, so the name reflects the dungeon
                // that was built.
                Interior = InteriorName();
                string payload = "\"flow\":\"" + Json.Esc(_genFlow) + "\"," +
                    "\"name\":\"" + Json.Esc(Interior) + "\"," +
                    "\"ms\":" + Json.N(_genMs) + ",\"status\":\"" + _genStatus + "\"," +
                    "\"long\":" + GenStutters + ",\"worst\":" + Json.N(GenWorst);
                // The same payload goes to the event log and, wrapped in braces, onto the episode.
                Event("gen_end", payload);
                // Keep the generation record on the current episode.
                if (_r.St.Ep != null) _r.St.Ep.Gen = "{" + payload + "}";
            }
            // Runs every frame whether or not anything was reported, so each frame's list holds
            // only its own events.
            FrameEvents.Clear();
        }

        /// <summary>
        /// Each event does three things: it marks the current frame, attaches to the episode state
        /// at the current time, and is forwarded to the session only when one exists.
        /// </summary>
        private void Event(string kind, string fields)
        {
            FrameEvents.Add(kind);
            _r.St.Attach(kind, _r.Now);
            Runner.Session?.Context(kind, fields, this);
        }

        // ------------------------------------------------------------------ state snapshot

        // A destroyed object must not be able to take the overlay down with it.
        private static string SafeName(UnityEngine.Object o)
        {
            // Unity's overloaded null check also treats destroyed objects as null, so these return
            // an empty string too.
            try { return o != null ? o.name : ""; }
            catch { return ""; }
        }

        // The interior name as LethalLevelLoader reports it, when that mod is present; otherwise
        // the name of the flow the generator used.
        private static System.Reflection.PropertyInfo _lllCurrent;
        private static System.Reflection.MemberInfo _lllName; // ExtendedDungeonFlow.DungeonName (prop) or dungeonDisplayName (field)
        /// <summary>
        /// Static and set before the lookup, so the reflection search runs once per process, even
        /// when it fails or the mod is absent.
        /// </summary>
        private static bool _lllTried;
        private string InteriorName()
        {
            try
            {
                if (!_lllTried)
                {
                    _lllTried = true;
                    var t = ModTimer.FindType("LethalLevelLoader.DungeonManager");
                    _lllCurrent = t != null ? AccessTools.Property(t, "CurrentExtendedDungeonFlow") : null;
                    var e = ModTimer.FindType("LethalLevelLoader.ExtendedDungeonFlow");
                    if (e != null)
                        _lllName = (MemberInfo)AccessTools.Property(e, "DungeonName") ?? AccessTools.Field(e, "dungeonDisplayName");
                }
                if (_lllCurrent != null && _lllName != null)
                {
                    // The current-flow property is static, so it is read with a null target.
                    var current = _lllCurrent.GetValue(null, null);
                    if (current != null)
                    {
                        // A null, empty or non-string value falls through to the flow name.
                        var name = (_lllName is PropertyInfo p ? p.GetValue(current, null) : ((FieldInfo)_lllName).GetValue(current)) as string;
                        if (!string.IsNullOrEmpty(name)) return name;
                    }
                }
            }
            catch { }
            // Empty before any generation has started.
            return _genFlow ?? "";
        }

        public void LeverPulled()
        {
            // A second lever pull while the landing episode is open extends the same landing.
            if (_r.St.Ep != null && _r.St.Ep.Name == "landing") return;
            // Leaving orbit in Poll also opens "landing" only when it is not already open, so a
            // lever pull followed by leave_orbit produces a single landing episode.
            var sor = StartOfRound.Instance;
            Event("lever", "\"moon\":\"" + Json.Esc(sor != null ? LevelName(sor.currentLevel) : "") + "\"");
            _r.St.BeginEpisode("landing", _r.Now);
        }

        // Called once per frame from the Runner.
        public void Poll()
        {
            // Captured outside the try, so the timeout and the throttled reads still run when
            // reading the state throws.
            double now = _r.Now;
            try
            {
                var rm = RoundManager.Instance;
                if (rm != null)
                {
                    // Follow the generator the round manager currently uses.
                    var gen = rm.dungeonGenerator != null ? rm.dungeonGenerator.Generator : null;
                    // Compares by reference; the handler is moved to the new generator and removed
                    // from the old one.
                    if (gen != _gen)
                    {
                        Unhook();
                        _gen = gen;
                        if (gen != null) gen.OnGenerationStatusChanged += OnGenStatus;
                    }
                    var list = rm.SpawnedEnemies;
                    int enemies = list != null ? list.Count : 0;
                    // Only increases count as spawns. The event goes into FrameEvents directly, so
                    // it is neither attached to an episode nor sent to the session.
                    if (_enemies >= 0 && enemies > _enemies) FrameEvents.Add("enemy_spawn");
                    _enemies = enemies;
                }

                var sor = StartOfRound.Instance;
                if (sor != null)
                {
                    // The first frame with a round seeds all cached values without raising events,
                    // so joining a round in progress does not replay its phase changes.
                    if (!_hasRound)
                    {
                        _hasRound = true;
                        _orbit = sor.inShipPhase; _landed = sor.shipHasLanded; _leaving = sor.shipIsLeaving;
                        _level = sor.currentLevel; _players = sor.connectedPlayersAmount;
                    }

                    if (sor.inShipPhase != _orbit)
                    {
                        _orbit = sor.inShipPhase;
                        if (_orbit)
                        {
                            Event("orbit", null);
                            // Entering orbit asks the episode state to end the open episode after
                            // 5 s.
                            _r.St.EndEpisodeAfter(now, 5.0);
                        }
                        else
                        {
                            Event("leave_orbit", "\"moon\":\"" + Json.Esc(LevelName(sor.currentLevel)) + "\"");
                            // Avoids restarting the landing episode that a lever pull already
                            // opened.
                            if (_r.St.Ep == null || _r.St.Ep.Name != "landing") _r.St.BeginEpisode("landing", now);
                        }
                    }

                    if (sor.shipHasLanded != _landed)
                    {
                        _landed = sor.shipHasLanded;
                        if (_landed)
                        {
                            Event("landed", "\"moon\":\"" + Json.Esc(LevelName(sor.currentLevel)) + "\"");
                            // Only a landing episode is closed here, with a 2 s delay; a landing
                            // with no open episode is only logged.
                            if (_r.St.Ep != null && _r.St.Ep.Name == "landing") _r.St.EndEpisodeAfter(now, 2.0);
                        }
                    }

                    if (sor.shipIsLeaving != _leaving)
                    {
                        _leaving = sor.shipIsLeaving;
                        if (_leaving)
                        {
                            Event("takeoff", null);
                            _r.St.BeginEpisode("takeoff", now);
                        }
                    }

                    // Compares level references, so the event fires on the first Poll after the
                    // level object changes.
                    if (sor.currentLevel != _level)
                    {
                        _level = sor.currentLevel;
                        Event("moon", "\"moon\":\"" + Json.Esc(LevelName(_level)) + "\"");
                    }

                    int players = sor.connectedPlayersAmount;
                    if (players != _players)
                    {
                        if (_players >= 0)
                        {
                            bool joined = players > _players;
                            // The payload adds one for the host. Example: connectedPlayersAmount
                            // rising from 1 to 2 emits player_join with "players":3.
                            Event(joined ? "player_join" : "player_leave", "\"players\":" + (players + 1));
                            // A join opens its own 8 s episode only when no episode is open;
                            // during a landing it is only logged.
                            if (joined && _r.St.Ep == null)
                            {
                                _r.St.BeginEpisode("player_join", now);
                                _r.St.EndEpisodeAfter(now, 8.0);
                            }
                        }
                        _players = players;
                    }

                    // Inside/outside/dead of the local player, for lag phases and death drops.
                    var local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                    if (local != null)
                    {
                        bool dead = local.isPlayerDead;
                        // Death overrides both flags, so dying inside counts as leaving the
                        // facility and emits exit_facility before local_death.
                        bool inside = !dead && local.isInsideFactory;
                        bool ship = !dead && local.isInHangarShipRoom;
                        if (inside != _inside)
                        {
                            _inside = inside;
                            Event(inside ? "enter_facility" : "exit_facility", null);
                        }
                        // Only the change from alive to dead is reported; respawning emits
                        // nothing.
                        if (dead && !_dead) Event("local_death", null);
                        _inShip = ship; _dead = dead;
                    }
                }
                else
                {
                    // Clearing this makes the next round seed fresh baselines instead of comparing
                    // against the last round's values.
                    _hasRound = false;
                }
            }
            catch { }

            // A generation that never reports an end would pin the overlay on "generating" forever.
            if (Generating && !_genEndPending && now - GenStart > 120.0)
            {
                // Example: a generation started at 10.0 and still open at 130.1 is closed as
                // 120100 ms with the status text below.
                _genMs = (now - GenStart) * 1000.0;
                _genStatus = "gave up waiting (120 s)";
                _genEndPending = true;
            }

            // Names change a few times per run; no need to query the level asset every frame.
            if (now >= _nextNames)
            {
                // Four refreshes a second.
                _nextNames = now + 0.25;
                RefreshNames();
            }

            // Settings changes are logged as events, checked once a second.
            if (now >= _nextSettings)
            {
                _nextSettings = now + 1.0;
                var s = SettingsString();
                // A null baseline is never reported; an empty string, from a failed read, differs
                // from any real value and is.
                if (_settings != null && s != _settings) Event("settings", s);
                _settings = s;
            }
        }

        public static string SettingsString()
        {
            try
            {
                return "\"res\":\"" + Screen.width + "x" + Screen.height + "\",\"mode\":\"" + Screen.fullScreenMode + "\"," +
                    "\"vsync\":" + QualitySettings.vSyncCount + ",\"fpsCap\":" + Application.targetFrameRate + ",\"quality\":" + QualitySettings.GetQualityLevel();
            }
            catch { return ""; }
        }

        private static string LevelName(SelectableLevel l)
        {
            try { return l != null ? l.PlanetName : ""; } catch { return ""; }
        }

        private void RefreshNames()
        {
            try
            {
                var sor = StartOfRound.Instance;
                var nm = NetworkManager.Singleton;
                bool net = nm != null && nm.IsListening;
                // Any role other than offline needs NetworkManager to be listening; a listening
                // instance that is neither host nor client is "server".
                Role = !net ? "offline" : (nm.IsHost ? "host" : (nm.IsClient ? "client" : "server"));
                // Connected players excludes the host; a host with nobody else is still one session.
                Players = sor != null ? sor.connectedPlayersAmount + 1 : 1;
                // A host counts as multiplayer only when someone else is connected; any client
                // does.
                Multiplayer = net && (nm.IsHost ? Players > 1 : nm.IsClient);

                if (sor == null)
                {
                    Moon = ""; Phase = "menu"; Location = ""; Clock = ""; Weather = ""; Interior = "";
                    return;
                }

                Moon = LevelName(sor.currentLevel);
                // An open landing episode while still in orbit marks the lever-to-descent wait as
                // "loading level".
                bool loadingLevel = _r.St.Ep != null && _r.St.Ep.Name == "landing";
                Phase = sor.inShipPhase ? (loadingLevel ? "loading level" : "orbit")
                      : (sor.shipIsLeaving ? "leaving" : (sor.shipHasLanded ? "landed" : "landing"));
                Location = _dead ? "dead" : (_inside ? "inside" : (_inShip ? "ship" : "outside"));

                // Weather and time are properties of the level you are ON; the orbital leg says
                // nothing, so they stay empty rather than inventing "Clear".
                var tod = TimeOfDay.Instance;
                if (tod != null)
                {
                    Weather = sor.inShipPhase ? "" : WeatherName((int)tod.currentLevelWeather);
                    if (!sor.inShipPhase)
                    {
                        // numberOfHours falls back to 16 when unset. Example: normalizedTimeOfDay
                        // 0.5 with 16 hours gives t 8, hf 14.0 and a clock of "14:00".
                        float t = tod.normalizedTimeOfDay * (tod.numberOfHours > 0 ? tod.numberOfHours : 16);
                        float hf = 6f + t; // shift starts at 06:00
                        int h = (int)hf, m = (int)((hf - h) * 60f);
                        Clock = h.ToString("00") + ":" + m.ToString("00");
                    }
                    else Clock = "";
                }

                // Interior name and the generator's current length request.
                var rm = RoundManager.Instance;
                if (sor.inShipPhase)
                {
                    // Leaving the moon clears the interior, so the next landing resolves it again.
                    Interior = ""; SizeMult = 0;
                }
                else if (rm != null && rm.dungeonGenerator != null && rm.dungeonGenerator.Generator != null)
                {
                    var gen = rm.dungeonGenerator.Generator;
                    // Filled at most once per landing, and only after the round manager reports
                    // generation done; EndFrame may already have set it.
                    if (string.IsNullOrEmpty(Interior) && rm.dungeonCompletedGenerating)
                        Interior = InteriorName();
                    SizeMult = gen.LengthMultiplier;
                }
            }
            catch { }
        }

        // Names of LevelWeatherType values, cached per value; negative values mean clear weather.
        private static string WeatherName(int w)
        {
            if (!_weatherNames.TryGetValue(w, out var n))
                _weatherNames[w] = n = w >= 0 ? ((LevelWeatherType)w).ToString() : "Clear";
            return n;
        }

        // One-line summary for the overlay.
        public string Short()
        {
            // In the menu only the scene and role are shown.
            if (Phase == "menu") return Scene + " · " + Role;
            var sb = new StringBuilder(96);
            sb.Append(string.IsNullOrEmpty(Moon) ? Scene : Moon);
            if (!string.IsNullOrEmpty(Interior))
            {
                sb.Append(" · ").Append(Interior);
                // Example: 1.5 prints as " x1.5" and 1 as " x1".
                if (SizeMult > 0f) sb.Append(" x").Append(SizeMult.ToString("0.##"));
            }
            if (!string.IsNullOrEmpty(Weather)) sb.Append(" · ").Append(Weather);
            sb.Append(" · ").Append(Phase);
            if (!string.IsNullOrEmpty(Location)) sb.Append(" · ").Append(Location);
            if (!string.IsNullOrEmpty(Clock)) sb.Append(" · ").Append(Clock);
            sb.Append(" · ").Append(Players).Append(Players == 1 ? " player · " : " players · ").Append(Role);
            return sb.ToString();
        }

        public void WriteJson(Json j)
        {
            // Writes the same fields Short shows, under short keys, with Interior as "int" and
            // Weather as "wx".
            j.S("scene", Scene).S("moon", Moon).S("int", Interior).N("size", SizeMult).S("wx", Weather)
             .S("phase", Phase).S("loc", Location).S("clock", Clock).I("pl", Players).S("role", Role);
        }
    }
}
