/*
 * Builds, refreshes and draws a text panel about the current day, and writes one JSON record per
 * landing. Update runs each frame while the panel is open and rebuilds the cached text in three
 * cases: when a hash of the round state changes, once a second, or when the background work behind
 * the usual weather odds finishes. Draw only measures and paints that cached string, re-measuring
 * it when Update has set the dirty flag. LogTick separately watches for the landing edge and
 * writes its record a few seconds later. The optional types read by reflection are looked up once
 * into static fields, and a failed lookup simply drops the lines that depend on it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using BepInEx.Logging;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;

namespace PerfWatcher.DayInfo
{
    /// <summary>
    /// The instance state is shared by Update, which writes _text and _dirty, and Draw, which reads
    /// them and caches the measured size.
    /// </summary>
    internal sealed class DayPanel
    {
        /// <summary>
        /// While false, Update and Draw return at once, so no text is built or painted.
        /// </summary>
        public bool Open;
        /// <summary>
        /// Chooses the grouped full layout over the compact one in Build.
        /// </summary>
        public bool Full;

        /// <summary>
        /// Pixel size of _text measured by Draw, reused until _dirty is set again.
        /// </summary>
        private Vector2 _size;
        /// <summary>
        /// Realtime at which Update rebuilds even if the signature is unchanged; setting it to 0
        /// forces a rebuild on the next Update.
        /// </summary>
        private float _nextBuild;
        private GUIStyle _style;
        private Texture2D _bg;
        private string _text = "";
        /// <summary>
        /// Starts true so the first Draw measures the text.
        /// </summary>
        private bool _dirty = true;
        /// <summary>
        /// Cap on panel text width; longer lines wrap and make the panel taller instead.
        /// </summary>
        private const float MaxW = 600f;

        /// <summary>
        /// Signature seen at the last build; a different value triggers a rebuild.
        /// </summary>
        private int _sig;
        private bool _wasLanded;
        /// <summary>
        /// Time at which LogTick writes the day record; -1 means nothing is scheduled.
        /// </summary>
        private double _logAt = -1;
        private float _shipScrapAt;
        /// <summary>
        /// Cached ship scrap total from ShipScrap; -1 means unknown and hides the scrap line.
        /// </summary>
        private int _shipScrap = -1;

        private const string Grey = "#9a9a9a";
        /// <summary>
        /// DayWeather.UsualBusy at the last build, kept so Update can spot the moment the
        /// usual-odds work finishes.
        /// </summary>
        private bool _usualWasBusy;
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Each reflection cache below has its own init flag, so the lookup runs once even when it
        /// finds nothing and the null result is kept.
        /// </summary>
        private static MethodInfo _corGet, _corStr;
        private static bool _corInit;
        private static FieldInfo _bcmInv;
        private static bool _bcmInit;
        private static Type _td;
        private static bool _tdInit;
        private static FieldInfo _mrPicked, _mrElig;
        private static bool _mrInit;

        public void Toggle()
        {
            // Opening loads the day tables and zeroes _nextBuild, so the next Update builds fresh
            // text instead of showing what was built before closing.
            Open = !Open;
            if (Open)
            {
                DayTables.EnsureLoaded();
                _nextBuild = 0f;
            }
        }

        public void ToggleView()
        {
            // Switching layout is ignored while the panel is closed; otherwise a rebuild is forced
            // so the new layout shows on the next frame.
            if (!Open) return;
            Full = !Full;
            _nextBuild = 0f;
        }

        public void Update()
        {
            if (!Open) return;
            try
            {
                // The usual-weather work is advanced before the signature and busy flag are read,
                // so a job that finishes on this step is picked up in this same Update.
                DayWeather.StepUsual();
                int sig = Signature();
                float now = Time.realtimeSinceStartup;
                // Example: with no state change, a build at t=10.0 sets _nextBuild to 11.0, so the
                // next rebuild comes at 11.0 unless the signature moves or UsualBusy drops from
                // true to false first.
                if (sig != _sig || now >= _nextBuild || (!DayWeather.UsualBusy && _usualWasBusy))
                {
                    _sig = sig;
                    _nextBuild = now + 1f;
                    _text = Build();
                    // Recorded after Build so a job that is still busy now can cause exactly one
                    // extra rebuild when it turns idle.
                    _usualWasBusy = DayWeather.UsualBusy;
                    _dirty = true;
                }
            }
            catch (Exception e)
            {
                _text = "Day Info error: " + e.Message;
                _dirty = true;
                Plugin.Log.LogWarning("Day Info: " + e);
                // After a failure, hold the error text for five seconds rather than retrying and
                // logging on every frame; the busy-to-idle edge is taken as seen too.
                _usualWasBusy = DayWeather.UsualBusy;
                _nextBuild = Time.realtimeSinceStartup + 5f;
            }
        }

        private static int Signature()
        {
            // Returns 0 outside a round, so leaving a game changes the signature and rebuilds the
            // "Not in a game" text.
            StartOfRound r = StartOfRound.Instance;
            if (r == null) return 0;
            // Folds phase flags, level id, both weather readings, dungeon generation and the
            // weather and event serial counters with the 17/31 hash; a collision only delays the
            // update until the one-second timer.
            int h = 17;
            h = h * 31 + (r.inShipPhase ? 1 : 0);
            h = h * 31 + (r.shipHasLanded ? 1 : 0);
            h = h * 31 + (r.shipIsLeaving ? 1 : 0);
            h = h * 31 + (r.currentLevel != null ? r.currentLevel.levelID : -1);
            h = h * 31 + (r.currentLevel != null ? (int)r.currentLevel.currentWeather : 0);
            TimeOfDay t = TimeOfDay.Instance;
            h = h * 31 + (t != null ? (int)t.currentLevelWeather : 0);
            RoundManager rm = RoundManager.Instance;
            h = h * 31 + (rm != null && rm.dungeonCompletedGenerating ? 1 : 0);
            return DayExtras.FoldSig((h * 31 + DayWeather.Serial) * 31 + DayEvents.Serial);
        }

        // ---------------- building ----------------

        private string Build()
        {
            // The compact layout puts moon, price, risk, quota and clock on one line joined by " ·
            // ", then one line per section; the full layout gives each section a bold heading and
            // a trailing blank line. Each helper appends its own newlines, and the final TrimEnd
            // removes the last ones.
            StringBuilder sb = new StringBuilder(1024);
            StartOfRound r = StartOfRound.Instance;
            if (r == null || r.currentLevel == null)
            {
                sb.Append("<b>DAY INFO</b>\nNot in a game");
                return sb.ToString();
            }
            SelectableLevel level = r.currentLevel;
            // Anything outside the ship phase counts as being on the moon, including the company
            // building.
            bool onMoon = !r.inShipPhase;
            bool company = IsCompany(level);
            TimeOfDay tod = TimeOfDay.Instance;
            string moon = MoonName(level);
            string price = Price(level);
            string risk = company ? null : level.riskLevel;
            string quota = DayQuota(tod);
            // The clock is only shown on a real moon, so the company and orbit get no time.
            string clock = onMoon && !company ? Clock(tod, level, r) : null;

            if (!Full)
            {
                sb.Append("<b>").Append(moon.ToUpperInvariant()).Append("</b>");
                if (price != null) sb.Append(" · ").Append(price);
                if (!string.IsNullOrEmpty(risk)) sb.Append(" · risk ").Append(risk);
                if (quota != null) sb.Append(" · ").Append(quota);
                if (clock != null) sb.Append(" · ").Append(clock);
                sb.Append('\n');
                // At the company only the header line is shown in the compact view.
                if (company) return sb.ToString().TrimEnd('\n');

                string mimic = MimicLink.ShortLine();
                if (!string.IsNullOrEmpty(mimic)) sb.Append(mimic).Append('\n');
                WeatherShort(sb, level, onMoon);
                DayExtras.SignalShort(sb, onMoon);
                InteriorShort(sb, level, onMoon);
                EventsShort(sb, onMoon);
                OddLine(sb, level, r, onMoon);
                DayExtras.HistoryShort(sb);
                return sb.ToString().TrimEnd('\n');
            }

            // full, grouped
            sb.Append("<b>").Append(moon.ToUpperInvariant()).Append("</b>");
            if (price != null) sb.Append(" · ").Append(price);
            if (!string.IsNullOrEmpty(risk)) sb.Append(" · risk ").Append(risk);
            sb.Append('\n');
            if (quota != null) sb.Append(quota).Append('\n');
            // LeaveText returns an empty string or text that starts with " · ", so it attaches to
            // the end of the clock line.
            if (clock != null) sb.Append(clock).Append(LeaveText(tod, level, r)).Append('\n');
            if (onMoon && !company)
            {
                string speed = DaySpeed(level);
                if (speed != null) sb.Append(speed).Append('\n');
                // The lore line appears only when dilation is active for this moon and supplies a
                // text.
                if (Dilation(level, out _, out _, out _, out string lore) && lore != null)
                    sb.Append("  <color=").Append(Grey).Append('>').Append(lore).Append("</color>\n");
            }
            if (!onMoon)
            {
                // The rotation count is only shown in orbit, where the next moon is being chosen.
                string rotation = MoonRotationLine();
                if (rotation != null) sb.Append(rotation).Append('\n');
            }

            if (company)
            {
                DayExtras.HistoryFull(sb);
                return sb.ToString().TrimEnd('\n');
            }

            sb.Append('\n');
            // The offset where the weather section begins is handed to SignalFull, and the
            // interior start to InteriorExtras, so they can work relative to those sections rather
            // than the end of the text.
            int firstSection = sb.Length;
            WeatherFull(sb, level, onMoon);
            DayExtras.SignalFull(sb, firstSection, onMoon);

            int interiorStart = sb.Length;
            InteriorFull(sb, level, onMoon);
            DayExtras.InteriorExtras(sb, interiorStart, level, onMoon);
            EventsFull(sb, onMoon);
            DayExtras.HistoryFull(sb);

            // The crew section depends on the config switch; the Mimic section adds itself only
            // when it has lines.
            if (Cfg.DayShowCrew.Value) CrewFull(sb, r);
            MimicFull(sb);
            return sb.ToString().TrimEnd('\n');
        }

        private static string Pct(double p)
        {
            // A negative value means unknown and prints a dash.
            if (p < 0) return "—";
            double pct = p * 100;
            // Non-zero odds below 1% would round to "0%", so they print "<1%". Math.Round rounds
            // half to even: 0.125 gives 12.5, which prints "12%", while 0.126 prints "13%".
            if (pct > 0 && pct < 1) return "<1%";
            return Math.Round(pct).ToString("0", Inv) + "%";
        }

        private static string Coloured(string text, string hex)
        {
            // An empty colour returns the text unstyled; a bare hex gets its "#" added, so
            // "ff0000" and "#ff0000" both work.
            if (string.IsNullOrEmpty(hex)) return text;
            if (hex[0] != '#') hex = "#" + hex;
            return "<color=" + hex + ">" + text + "</color>";
        }

        private void WeatherShort(StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            // Without the weather source the fallback writes the whole line; otherwise a pending
            // or uncertain forecast returns early with a short note.
            if (!DayWeather.Available) { DayFallback.WeatherShort(sb, level, onMoon); return; }
            WxView w = DayWeather.Build(level, onMoon);
            sb.Append(onMoon ? "Weather: " : "Forecast: ");
            if (w.Pending) { sb.Append("Forecast pending\n"); return; }
            if (w.Uncertain) { sb.Append(w.Shown).Append(" (uncertain)\n"); return; }
            sb.Append(Coloured(w.Shown, w.Color));
            if (w.FirstDay)
            {
                sb.Append(" (first day: vanilla-style weather)");
            }
            else
            {
                var bits = new List<string>();
                // A weather that changed during the day replaces the today and usual percentages,
                // which no longer describe what is shown.
                if (w.Changed) bits.Add("changed during the day");
                else
                {
                    bits.Add(Pct(w.Today) + " today");
                    if (Cfg.DayShowUsual.Value && w.Usual >= 0) bits.Add("~" + Pct(w.Usual) + " usual");
                }
                sb.Append(" (").Append(string.Join(", ", bits.ToArray())).Append(')');
            }
            string parts = PartsText(w);
            if (parts != null) sb.Append(" · ").Append(parts);
            sb.Append('\n');
        }

        // details of the weather pair.
        private static string PartsText(WxView w)
        {
            // With several weather parts each description gets the part's display name as a
            // prefix, and "None" is dropped; a single part is shown without a prefix. Returns null
            // when no part has a description, so the caller adds no separator.
            var bits = new List<string>();
            foreach (string p in w.Parts)
            {
                string d = DayWeather.Describe(p);
                if (d == null || (p == "None" && w.Parts.Count > 1)) continue;
                bits.Add(w.Parts.Count > 1 ? DayWeather.Nice(p) + ": " + d.ToLowerInvariant() : d.ToLowerInvariant());
            }
            return bits.Count > 0 ? string.Join("; ", bits.ToArray()) : null;
        }

        private void WeatherFull(StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            // Every early return still ends with a blank line, so the following section stays
            // separated.
            if (!DayWeather.Available) { DayFallback.WeatherFull(sb, level, onMoon); return; }
            WxView w = DayWeather.Build(level, onMoon);
            sb.Append("<b>WEATHER</b>").Append(onMoon ? "" : " (forecast)").Append('\n');
            if (w.Pending) { sb.Append("Forecast pending: new weather arrives after the day report\n\n"); return; }
            if (w.Uncertain) { sb.Append(w.Shown).Append(" — the forecast is uncertain today\n\n"); return; }

            sb.Append(Coloured(w.Shown, w.Color));
            if (w.Changed) sb.Append(" — changed during the day (started ").Append(w.StartedAs).Append(')');
            else if (w.FirstDay) sb.Append(" — first day: vanilla-style weather");
            else
            {
                sb.Append(" — ").Append(Pct(w.Today)).Append(" today");
                if (w.Yesterday != null) sb.Append(" (yesterday was ").Append(w.Yesterday).Append(')');
                else if (w.Today < 0) sb.Append(" (yesterday unknown)");
                if (Cfg.DayShowUsual.Value)
                    sb.Append(" · ").Append(w.Usual >= 0 ? "about " + Pct(w.Usual) + " of days here"
                        : (w.UsualPending ? "usual: working it out" : "usual —"));
            }
            sb.Append('\n');

            // details of what each pair element does
            foreach (string p in w.Parts)
            {
                string d = DayWeather.Describe(p);
                if (d == null || (p == "None" && w.Parts.Count > 1)) continue;
                sb.Append("  <color=").Append(Grey).Append('>');
                if (w.Parts.Count > 1) sb.Append(DayWeather.Nice(p)).Append(": ");
                sb.Append(d).Append("</color>\n");
            }
            // int.MinValue marks a weather with no type, so the scrap multiplier line is skipped.
            if (Cfg.DayShowScrapMult.Value && w.Type != int.MinValue)
            {
                string words = DayWeather.ScrapWords(w.Type);
                if (words != null) sb.Append("  <color=").Append(Grey).Append('>').Append(words).Append("</color>\n");
            }
            // The chance of Clear weather is only offered when something else is shown and the
            // odds are meaningful, meaning not the first day and not changed.
            if (!w.FirstDay && !w.Changed && w.Shown != "Clear")
            {
                sb.Append("Clear here: ").Append(Pct(w.ClearToday)).Append(" today");
                if (Cfg.DayShowUsual.Value && w.ClearUsual >= 0) sb.Append(" · about ").Append(Pct(w.ClearUsual)).Append(" usual");
                sb.Append('\n');
            }
            string odds = DayWeather.TodayList(level, onMoon);
            if (odds != null)
                sb.Append("<color=").Append(Grey).Append(">Today's odds: ").Append(odds).Append("</color>\n");
            sb.Append('\n');
        }

        private static string ListText(IntView v, int top)
        {
            // A null list or zero total returns null, which also avoids dividing by zero below.
            if (v.List == null || v.Total <= 0) return null;
            var bits = new List<string>();
            int shown = 0, rest = 0;
            // The first top entries are listed with their share of the rarity total, and all the
            // rest go into one "others" share. Example: total 200, rarities 100, 60, 30, 10 with
            // top 3 gives 50%, 30%, 15% and others 5%. The list is used in the order it is given.
            foreach (IntEntry e in v.List)
            {
                if (shown < top) { bits.Add(e.Name + " " + Pct(e.Rarity / (double)v.Total)); shown++; }
                else rest += e.Rarity;
            }
            if (rest > 0) bits.Add("others " + Pct(rest / (double)v.Total));
            return string.Join(" · ", bits.ToArray());
        }

        private void InteriorShort(StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            if (!DayInterior.Available) { DayFallback.InteriorShort(sb, level, onMoon); return; }
            IntView v = DayInterior.Build(level, onMoon);
            if (onMoon)
            {
                // On the moon the interior is only named after generation has finished; before
                // that a placeholder line is shown.
                if (!v.Generated) { sb.Append("Interior: generating\n"); return; }
                sb.Append("Interior: ").Append(v.Picked ?? "?");
                sb.Append(" (").Append(v.PickedChance >= 0 ? Pct(v.PickedChance) + " here" : "—").Append(')');
                if (v.Size > 0) sb.Append(" · ").Append(DayInterior.SizeWords(v.Size));
                sb.Append('\n');
            }
            else
            {
                // In orbit an interior missing from the level list shows a dash instead of odds.
                if (v.NotInLll) { sb.Append("Interiors: —\n"); return; }
                string odds = ListText(v, 3);
                if (odds != null) sb.Append("Interiors: ").Append(odds).Append('\n');
            }
        }

        private void InteriorFull(StringBuilder sb, SelectableLevel level, bool onMoon)
        {
            if (!DayInterior.Available) { DayFallback.InteriorFull(sb, level, onMoon); return; }
            IntView v = DayInterior.Build(level, onMoon);
            sb.Append("<b>INTERIOR</b>\n");
            if (onMoon)
            {
                if (!v.Generated)
                {
                    sb.Append("Still generating\n");
                }
                else
                {
                    // An unknown name prints "?" and an unknown chance prints "chance —"; the size
                    // words are added only for a positive size.
                    sb.Append(v.Picked ?? "?").Append(" — ").Append(v.PickedChance >= 0 ? Pct(v.PickedChance) + " on " + MoonName(level) : "chance —");
                    if (v.Size > 0) sb.Append(" · ").Append(DayInterior.SizeWords(v.Size));
                    sb.Append('\n');
                    string tags = DayTables.Interior(v.Picked);
                    if (tags != null) sb.Append("  <color=").Append(Grey).Append('>').Append(tags).Append("</color>\n");
                }
            }
            // This note appears both on the moon and in orbit, ahead of the list of alternatives.
            if (v.NotInLll) sb.Append("Not in LethalLevelLoader's list: chances —\n");
            string could = ListText(v, 5);
            if (could != null)
                sb.Append(onMoon ? "<color=" + Grey + ">Could have been: " : "Possible: ").Append(could)
                  .Append(onMoon ? "</color>" : "").Append('\n');
            sb.Append('\n');
        }

        // ---------------- events ----------------

        private void EventsShort(StringBuilder sb, bool onMoon)
        {
            // Events are read only after dungeon generation has finished, and in orbit only a
            // placeholder is shown. At most five events are listed, followed by a count of the
            // rest.
            if (!DayEvents.Available) return;
            if (!onMoon) { sb.Append("Events: rolled on landing\n"); return; }
            if (!Settled()) { sb.Append("Events: rolling\n"); return; }
            EvView v = DayEvents.Build();
            if (v.Waiting) { sb.Append("Events: waiting for host\n"); return; }
            if (v.List.Count == 0) { sb.Append("Events: none\n"); return; }
            sb.Append("Events:\n");
            int shown = 0;
            foreach (Ev e in v.List)
            {
                if (shown == 5) break;
                // An unnamed event shows its flavour text cut to 40 characters; a named one shows
                // its pretty name, then its line or, failing that, its quoted flavour.
                sb.Append("  ").Append(Coloured(e.Name != null ? e.Pretty : Trunc(e.Flavour, 40), e.Color));
                if (e.Line != null) sb.Append(" — ").Append(e.Line);
                else if (e.Name != null && !string.IsNullOrEmpty(e.Flavour)) sb.Append(" — <color=").Append(Grey).Append(">\"").Append(e.Flavour).Append("\"</color>");
                sb.Append('\n');
                shown++;
            }
            if (v.List.Count > shown) sb.Append("  +").Append(v.List.Count - shown).Append(" more (Shift+I)\n");
        }

        /// <summary>
        /// A grey type heading is written whenever an event's type differs from the previous one,
        /// so the grouping follows the list order. lastType starts at -1 so the first event always
        /// gets a heading.
        /// </summary>
        private void EventsFull(StringBuilder sb, bool onMoon)
        {
            if (!DayEvents.Available) return;
            sb.Append("<b>EVENTS</b>\n");
            if (!onMoon) { sb.Append("Rolled on landing\n\n"); return; }
            if (!Settled()) { sb.Append("Rolling\n\n"); return; }
            EvView v = DayEvents.Build();
            if (v.Waiting) { sb.Append("Waiting for host\n\n"); return; }
            if (v.List.Count == 0) { sb.Append("None today\n\n"); return; }
            int lastType = -1;
            foreach (Ev e in v.List)
            {
                if (e.Type != lastType)
                {
                    sb.Append("<color=").Append(Grey).Append('>').Append(DayEvents.TypeName(e.Type)).Append("</color>\n");
                    lastType = e.Type;
                }
                if (e.Name != null)
                {
                    sb.Append("  ").Append(Coloured(e.Pretty, e.Color));
                    if (e.Line != null) sb.Append(" — ").Append(e.Line);
                    sb.Append('\n');
                    // Flavour under named events depends on config; unnamed events always show
                    // their flavour as the main text.
                    if (Cfg.DayShowFlavour.Value && !string.IsNullOrEmpty(e.Flavour))
                        sb.Append("    <color=").Append(Grey).Append(">\"").Append(e.Flavour).Append("\"</color>\n");
                }
                else
                {
                    sb.Append("  ").Append(Coloured(e.Flavour, e.Color)).Append('\n');
                }
            }
            sb.Append('\n');
        }

        private static bool Settled()
        {
            RoundManager rm = RoundManager.Instance;
            // Used as the point after which event data is read.
            return rm != null && rm.dungeonCompletedGenerating;
        }

        // ---------------- small stuff ----------------

        private void MimicFull(StringBuilder sb)
        {
            // The section is added only if the short line or at least one full line is non-empty.
            // A missing newline is added first, so the blank line and heading start on a fresh
            // line.
            string[] lines = MimicLink.FullLines();
            string shortLine = MimicLink.ShortLine();
            bool any = !string.IsNullOrEmpty(shortLine);
            if (!any && lines != null)
            {
                foreach (string l in lines)
                    if (!string.IsNullOrEmpty(l)) { any = true; break; }
            }
            if (!any) return;
            if (sb.Length > 0 && sb[sb.Length - 1] != '\n') sb.Append('\n');
            sb.Append('\n').Append("<b>MIMIC+</b>\n");
            if (!string.IsNullOrEmpty(shortLine)) sb.Append(shortLine).Append('\n');
            if (lines != null)
            foreach (string l in lines)
                if (!string.IsNullOrEmpty(l))
                    sb.Append("  <color=").Append(Grey).Append('>').Append(l).Append("</color>\n");
        }

        private void CrewFull(StringBuilder sb, StartOfRound sor)
        {
            sb.Append("<b>CREW</b>\n");
            // Counts players who are controlled or dead, which skips empty player slots; each dead
            // player is listed with a cause.
            int alive = 0, dead = 0;
            var lines = new List<string>();
            if (sor.allPlayerScripts != null)
            foreach (PlayerControllerB p in sor.allPlayerScripts)
            {
                if (p == null) continue;
                if (!p.isPlayerControlled && !p.isPlayerDead) continue;
                if (p.isPlayerDead) { dead++; lines.Add(p.playerUsername + " (" + Cause(p) + ")"); }
                else alive++;
            }
            // Coroner ("how they died") when installed; the vanilla enum word otherwise.
            sb.Append("Alive ").Append(alive).Append(" · dead ").Append(dead).Append('\n');
            foreach (string l in lines) sb.Append("  <color=").Append(Grey).Append('>').Append(l).Append("</color>\n");

            float now = Time.realtimeSinceStartup;
            // ShipScrap walks every object under the ship, so its result is reused for two seconds
            // across rebuilds.
            if (now - _shipScrapAt > 2f)
            {
                _shipScrapAt = now;
                _shipScrap = ShipScrap(sor);
            }
            TimeOfDay tod = TimeOfDay.Instance;
            if (_shipScrap >= 0 && tod != null)
            {
                // The remaining need is floored at 0. Example: quota 300 with 120 fulfilled prints
                // "of 180 still needed", while 350 fulfilled prints "(quota met)".
                int need = Math.Max(0, tod.profitQuota - tod.quotaFulfilled);
                sb.Append("Scrap in the ship: ").Append(_shipScrap.ToString("N0", Inv));
                sb.Append(need > 0 ? " of " + need.ToString("N0", Inv) + " still needed for quota" : " (quota met)");
                sb.Append('\n');
            }
        }

        private static int ShipScrap(StartOfRound sor)
        {
            try
            {
                // Returns the sum of scrapValue for scrap items under the ship transform, or -1
                // when the transform is missing or the walk throws; -1 hides the line.
                if (sor.elevatorTransform == null) return -1;
                int total = 0;
                foreach (GrabbableObject g in sor.elevatorTransform.GetComponentsInChildren<GrabbableObject>())
                    if (g != null && g.itemProperties != null && g.itemProperties.isScrap) total += g.scrapValue;
                return total;
            }
            catch { return -1; }
        }

        private static string Cause(PlayerControllerB p)
        {
            try
            {
                // The optional type is looked up once. The method taking two parameters is chosen
                // by scanning, and both methods must be found before it is used.
                if (!_corInit)
                {
                    _corInit = true;
                    Type t = Refl.T("Coroner.API");
                    if (t != null)
                    {
                        _corGet = Refl.M(t, "GetCauseOfDeath", typeof(PlayerControllerB));
                        foreach (MethodInfo m in t.GetMethods())
                            if (m.Name == "StringifyCauseOfDeath" && m.GetParameters().Length == 2) _corStr = m;
                    }
                }
                if (_corGet != null && _corStr != null)
                {
                    object cod = _corGet.Invoke(null, new object[] { p });
                    if (cod != null)
                    {
                        // A fresh Random is seeded from the player's client id on every call, so
                        // the random choices it supplies repeat the same way across rebuilds for
                        // the same player.
                        string s = _corStr.Invoke(null, new object[] { cod, new System.Random(unchecked((int)p.playerClientId * 7919 + 13)) }) as string;
                        if (!string.IsNullOrEmpty(s)) return s.Trim();
                    }
                }
            }
            catch { }
            // When the lookup, the call or its result fails, the game's own cause enum name is
            // used.
            return p.causeOfDeath.ToString();
        }

        private void OddLine(StringBuilder sb, SelectableLevel level, StartOfRound sor, bool onMoon)
        {
            // On the moon this collects day speed, the dead count and ship leaving; in orbit it
            // collects the rotation count. Nothing is written when there is nothing to report.
            var bits = new List<string>();
            if (onMoon)
            {
                string speed = DaySpeed(level);
                // DaySpeed capitalises its text, so the first letter is lowered again to fit
                // mid-sentence.
                if (speed != null) bits.Add(char.ToLowerInvariant(speed[0]) + speed.Substring(1));
                int dead = 0;
                if (sor.allPlayerScripts != null)
                foreach (PlayerControllerB p in sor.allPlayerScripts)
                    if (p != null && p.isPlayerDead) dead++;
                // Example: 1 gives "1 crew member dead" and 3 gives "3 crew members dead".
                if (dead > 0) bits.Add(dead + (dead == 1 ? " crew member dead" : " crew members dead"));
                if (sor.shipIsLeaving) bits.Add("the ship is leaving");
            }
            else
            {
                string rotation = MoonRotationLine();
                if (rotation != null) bits.Add(rotation.ToLowerInvariant());
            }
            if (bits.Count > 0) sb.Append(onMoon ? "Odd: " : "Also: ").Append(string.Join(" · ", bits.ToArray())).Append('\n');
        }

        // ---------------- facts ----------------

        internal static bool IsCompany(SelectableLevel l)
        {
            // The level counts as the company either by id or by scene name compared
            // case-insensitively.
            return l != null && (l.levelID == 3 || string.Equals(l.sceneName, "CompanyBuilding", StringComparison.OrdinalIgnoreCase));
        }

        internal static string MoonName(SelectableLevel l)
        {
            if (l == null) return "?";
            if (IsCompany(l)) return "The Company";
            // A name from the extended level data is preferred when present.
            string n = Refl.Str(DayInterior.ExtendedLevel(l), "NumberlessPlanetName");
            if (!string.IsNullOrEmpty(n)) return n;
            string p = l.PlanetName ?? "?";
            int sp = p.IndexOf(' ');
            // Otherwise a leading number token is stripped: "7 Example" becomes "Example", while a
            // name without a leading digit is kept whole.
            if (sp > 0 && char.IsDigit(p[0])) p = p.Substring(sp + 1);
            return p;
        }

        private static string Price(SelectableLevel l)
        {
            if (IsCompany(l)) return null;
            object ext = DayInterior.ExtendedLevel(l);
            if (ext == null) return null;
            // A missing value reads as -1 and hides the price; 0 prints "free", and 1500 prints
            // "1,500 credits" with invariant grouping.
            int p = Refl.Int(ext, "RoutePrice", -1);
            if (p < 0) return null;
            return p == 0 ? "free" : p.ToString("N0", Inv) + " credits";
        }

        private static string DayQuota(TimeOfDay tod)
        {
            if (tod == null) return null;
            // The cycle length defaults to 3 when quota settings are missing.
            int total = tod.quotaVariables != null ? tod.quotaVariables.deadlineDaysAmount : 3;
            // Example: 3 days with daysUntilDeadline 3 gives "Day 1 of 3"; with 1 it gives day 3.
            // The clamp keeps the day within 1 to total.
            int day = Mathf.Clamp(total - tod.daysUntilDeadline + 1, 1, Math.Max(1, total));
            string met = tod.quotaFulfilled.ToString("N0", Inv) + " / " + tod.profitQuota.ToString("N0", Inv);
            if (tod.daysUntilDeadline > 0)
                return "Day " + day + " of " + total + " · " + met;
            // With zero days left the day number gives way to the deadline text.
            return "Deadline day · " + met;
        }

        private static string Clock(TimeOfDay tod, SelectableLevel level, StartOfRound _)
        {
            if (tod == null || level == null) return null;
            if (!level.planetHasTime) return "no day clock here";
            // The normalised time of day scales over the day's hours and starts from 360 minutes.
            // Example: 0.5 with 16 hours gives 480 + 360 = 840 minutes, which prints "2:00 PM".
            int minutes = (int)(tod.normalizedTimeOfDay * (60f * tod.numberOfHours)) + 360;
            int hour = (minutes / 60) % 24, min = minutes % 60;
            int h12 = hour % 12; if (h12 == 0) h12 = 12;
            return h12 + ":" + min.ToString("00") + (hour < 12 ? " AM" : " PM");
        }

        private static string LeaveText(TimeOfDay tod, SelectableLevel level, StartOfRound r)
        {
            if (tod == null || level == null || !level.planetHasTime) return "";
            if (r.shipIsLeaving) return " · the ship is leaving";
            // The level multiplier is floored at 0.01 so a zero value cannot divide by zero below.
            float speed = tod.globalTimeSpeedMultiplier * Mathf.Max(0.01f, level.DaySpeedMultiplier);
            float gap = tod.shipLeaveAutomaticallyTime - tod.normalizedTimeOfDay;
            if (speed <= 0f || gap <= 0f) return " · the ship leaves at midnight";
            // Example: a gap of 0.25 with totalTime 800 at speed 1 is 200 seconds, which prints
            // "about 3 min"; anything under a minute still prints 1.
            float seconds = gap * tod.totalTime / speed;   // totalTime is the whole day length
            return " · the ship leaves at midnight (about " + Math.Max(1, Mathf.RoundToInt(seconds / 60f)) + " min)";
        }

        // Reciprocal of BrutalCompany-Minus's inverse-time multiplier (0 or 1 counts as none).
        private static float BcmTimeFactor()
        {
            // The field is looked up once. Values at or below 0.01 count as none; a value of 2
            // gives a factor of 0.5.
            try
            {
                if (!_bcmInit)
                {
                    _bcmInit = true;
                    _bcmInv = Refl.F(Refl.T("BrutalCompanyMinus.Minus.Manager"), "inverseTimeSpeedMultiplier");
                }
                if (_bcmInv == null) return 1f;
                float v = Convert.ToSingle(_bcmInv.GetValue(null));
                return v > 0.01f ? 1f / v : 1f;
            }
            catch { return 1f; }
        }

        // The moon's dilation today (TimeDilation). false when off or not this moon.
        internal static bool Dilation(SelectableLevel level, out int kind, out int pct, out float speed, out string lore)
        {
            // The outputs are set to neutral values first, so callers get kind 0 and speed 1
            // whenever this returns false.
            kind = 0; pct = 0; speed = 1f; lore = null;
            try
            {
                if (!_tdInit) { _tdInit = true; _td = Refl.T("TimeDilation.DilationState"); }
                if (_td == null || level == null) return false;
                // The state only applies when its Planet equals this level's PlanetName; a kind of
                // 0 means no dilation.
                if (Refl.SGet(_td, "Planet") as string != level.PlanetName) return false;
                kind = Convert.ToInt32(Refl.SGet(_td, "Kind"));
                pct = Convert.ToInt32(Refl.SGet(_td, "DayPercent"));
                speed = Convert.ToSingle(Refl.SGet(_td, "Speed"));
                lore = Refl.SGet(_td, "Lore") as string;
                return kind != 0;
            }
            catch { return false; }
        }

        private static string DaySpeed(SelectableLevel level)
        {
            if (level == null || !level.planetHasTime) return null;
            var bits = new List<string>();
            if (Dilation(level, out int kind, out int pct, out _, out _))
                bits.Add((kind == 1 ? "Long day: about " + pct + "% longer" : "Short day: about " + pct + "% shorter") + " (time dilation)");
            // The level multiplier is combined with the reciprocal factor above, and changes under
            // 5% are ignored. Example: 1.5 prints "1.5x as fast", while 0.8 prints "20% slower".
            float total = level.DaySpeedMultiplier * BcmTimeFactor();
            if (total > 0f && Mathf.Abs(total - 1f) >= 0.05f)
                bits.Add(total > 1f ? "the clock runs " + total.ToString("0.0#", Inv) + "x as fast here"
                                    : "the clock runs " + Mathf.RoundToInt((1f - total) * 100f) + "% slower here");
            if (bits.Count == 0) return null;
            string s = string.Join("; ", bits.ToArray());
            // The parts are lowercase, so only the first character is capitalised.
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }

        private static string MoonRotationLine()
        {
            try
            {
                // Both fields are looked up once; a missing type leaves them null and the line is
                // hidden.
                if (!_mrInit)
                {
                    _mrInit = true;
                    Type t = Refl.T("MoonRotation.Rotation");
                    _mrPicked = Refl.F(t, "PickedCount");
                    _mrElig = Refl.F(t, "EligibleCount");
                }
                if (_mrPicked == null || _mrElig == null) return null;
                // The unboxing casts throw if the fields are not ints, which is caught and hides
                // the line.
                int picked = (int)_mrPicked.GetValue(null);
                int elig = (int)_mrElig.GetValue(null);
                // Nothing is shown when either count is zero or when every eligible moon was
                // picked.
                if (picked <= 0 || elig <= 0 || picked >= elig) return null;
                return picked + " of " + elig + " moons in autopilot range today";
            }
            catch { return null; }
        }

        private static string Trunc(string s, int n)
        {
            if (s == null) return "";
            // Keeps n-1 characters plus the ellipsis, so the result is n characters long; a null
            // string gives an empty one.
            return s.Length <= n ? s : s.Substring(0, n - 1) + "…";
        }

        // ---------------- day log ----------------

        public void LogTick(double now)
        {
            // A rise in the landed flag schedules one record 8 time units later. _logAt is cleared
            // before the landed check, so leaving before then cancels the record instead of
            // deferring it.
            StartOfRound r = StartOfRound.Instance;
            bool landed = r != null && r.shipHasLanded && !r.inShipPhase;
            if (landed && !_wasLanded) _logAt = now + 8;
            _wasLanded = landed;
            if (_logAt < 0 || now < _logAt) return;
            _logAt = -1;
            if (!landed || Runner.Session == null) return;
            try
            {
                DayTables.EnsureLoaded();
                SelectableLevel level = r.currentLevel;
                // The record holds the moon, the weather and its odds, the interior and its chance
                // and size, the dilation and the event names. Dilation is signed: positive for a
                // long day, negative for a short one.
                Json j = Runner.Session.J.Begin("day", now).S("moon", MoonName(level));
                if (DayWeather.Available)
                {
                    WxView w = DayWeather.Build(level, true);
                    j.S("weather", w.Shown ?? "?");
                    if (w.FirstDay) j.B("firstDay", true);
                    else if (w.Today >= 0) j.N("wxToday", Math.Round(w.Today * 100, 1));
                    if (w.Yesterday != null) j.S("yesterday", w.Yesterday);
                }
                if (DayInterior.Available)
                {
                    IntView v = DayInterior.Build(level, true);
                    if (v.Picked != null) j.S("interior", v.Picked);
                    if (v.PickedChance >= 0) j.N("intChance", Math.Round(v.PickedChance * 100, 1));
                    if (v.Size > 0) j.N("size", v.Size);
                }
                if (Dilation(level, out int dk, out int dp, out _, out _))
                    j.N("dilation", dk == 1 ? dp : -dp);
                if (DayEvents.Available)
                {
                    EvView ev = DayEvents.Build();
                    j.Arr("events");
                    // Unnamed events are logged by their flavour, and "?" is used when both are
                    // missing.
                    foreach (Ev e in ev.List) j.ItemS(e.Name ?? e.Flavour ?? "?");
                    j.EndArr();
                }
                // Any failure while building or writing the record is logged as a warning and the
                // day is not retried.
                Runner.Session.Write(j.End(), false);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Day Info: couldn't log the day: " + e.Message); }
        }

        // ---------------- drawing ----------------

        public void Draw()
        {
            // Only repaint events paint, so layout passes do no work.
            if (!Open || string.IsNullOrEmpty(_text)) return;
            Event e = Event.current;
            if (e == null || e.type != EventType.Repaint) return;
            // The terminal draws its own screen over the GUI; covering it blocks the pages.
            try
            {
                GameNetworkManager gnm = GameNetworkManager.Instance;
                PlayerControllerB player = gnm != null ? gnm.localPlayerController : null;
                // A failure while checking the terminal state falls through to drawing.
                if (player != null && player.inTerminalMenu) return;
            }
            catch { }
            EnsureStyle();
            var content = new GUIContent(_text);
            if (_dirty)
            {
                _style.wordWrap = false;
                float w = Mathf.Min(_style.CalcSize(content).x + 2f, MaxW);
                _style.wordWrap = true;
                _size = new Vector2(w, _style.CalcHeight(content, w));
                _dirty = false;
            }
            // Example: DayScale 1 on a 2160-pixel-tall screen gives k=2. The position is worked
            // out in unscaled units, Screen size divided by k, so the 8-pixel margin and 6-pixel
            // padding scale along with the text.
            float k = Mathf.Clamp(Cfg.DayScale.Value, 0.3f, 4f) * Screen.height / 1080f;
            if (k <= 0.01f) k = 1f;
            Matrix4x4 prev = GUI.matrix;
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(k, k, 1));
            float scrW = Screen.width / k, scrH = Screen.height / k;
            float panelW = _size.x + 12f, panelH = _size.y + 12f;
            Corner c = Cfg.DayCorner.Value;
            // The panel is 12 larger than the text, giving 6 of padding on each side, and it sits
            // 8 from the chosen corner.
            float x = (c == Corner.TopRight || c == Corner.BottomRight) ? scrW - panelW - 8f : 8f;
            float y = (c == Corner.BottomLeft || c == Corner.BottomRight) ? scrH - panelH - 8f : 8f;
            GUI.DrawTexture(new Rect(x, y, panelW, panelH), _bg);
            GUI.Label(new Rect(x + 6f, y + 6f, _size.x, _size.y), content, _style);
            // The previous matrix is restored so other GUI drawing is not scaled.
            GUI.matrix = prev;
        }

        private void EnsureStyle()
        {
            // Built lazily inside Draw because GUI.skin is only usable during GUI calls.
            if (_style != null) return;
            _style = new GUIStyle(GUI.skin.label) { richText = true, wordWrap = true, fontSize = 14, alignment = TextAnchor.UpperLeft, padding = new RectOffset(0, 0, 0, 0) };
            _style.normal.textColor = Color.white;
            // A 1×1 black texture at 65% opacity is stretched over the panel; HideAndDontSave
            // keeps it out of scene saving and unloading.
            _bg = new Texture2D(1, 1, TextureFormat.RGBA32, false) { hideFlags = HideFlags.HideAndDontSave };
            _bg.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.65f));
            _bg.Apply();
        }
    }
}
