// Stand-in for the BrutalCompanyMinus mod: a pool of day events of six kinds, a weighted draw of the
// day's events as the level loads (EventManager.ApplyEvents on the host), the text the host syncs to
// clients (Net.textUI), and its time-speed setting (plain state, set with the host's `set`).
using System.Collections.Generic;
using System.Text;
using BepInEx;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace BrutalCompanyMinus.Minus
{
    public enum EventType { VeryBad, Bad, Neutral, Good, VeryGood, Remove }

    public class MEvent
    {
        private readonly string _name;
        public EventType Type;
        public List<string> Descriptions;
        public int Weight;

        public MEvent(string name, EventType type, int weight, params string[] descriptions)
        {
            _name = name; Type = type; Weight = weight; Descriptions = new List<string>(descriptions);
        }

        public string Name() => _name;

        public string ColorHex => Colours[(int)Type];

        internal static readonly string[] Colours = { "#800000", "#FF4500", "#FFFFFF", "#008000", "#00FF00", "#4682B4" };
        internal static readonly string[] Headers = { "Very bad", "Bad", "Neutral", "Good", "Very good", "Remove" };
    }

    public static class Manager
    {
        // The day's clock runs at 1 / this (1 = normal speed).
        public static float inverseTimeSpeedMultiplier = 1f;
    }

    public static class EventManager
    {
        // How many events a day draws (inclusive), and names drawn every day first; plain settings.
        public static int MinEvents = 2, MaxEvents = 7;
        public static string[] Forced = new string[0];

        public static List<MEvent> events = new List<MEvent>
        {
            new MEvent("Arachnophobia", EventType.VeryBad, 10, "The webs are thick in there today.", "Eight legs, many of them."),
            new MEvent("Worms", EventType.VeryBad, 10, "The ground rumbles under your feet."),
            new MEvent("Bees", EventType.Bad, 20, "Something buzzes in the tall grass."),
            new MEvent("Landmines", EventType.Bad, 20, "Watch your step in the corridors."),
            new MEvent("Turrets", EventType.Bad, 20, "You hear servos whirring inside."),
            new MEvent("Gloomy", EventType.Neutral, 25, "A grey mist hangs over the moon."),
            new MEvent("Birds", EventType.Neutral, 25, "Flocks circle above the landing pad."),
            new MEvent("Fireflies", EventType.Neutral, 15, "Little lights drift over the fields."),
            new MEvent("MoreScrap", EventType.Good, 20, "The shelves look fuller than usual."),
            new MEvent("Bonus", EventType.Good, 15, "The Company is feeling generous."),
            new MEvent("ScrapGalore", EventType.VeryGood, 8, "Treasure everywhere you look!"),
            new MEvent("BigBonus", EventType.VeryGood, 5, "A big payout lands in your account."),
            new MEvent("NoTurrets", EventType.Remove, 15, "The turrets have been switched off."),
            new MEvent("NoDogs", EventType.Remove, 15, "No barking tonight."),
        };

        public static List<MEvent> currentEvents = new List<MEvent>();
        public static List<string> currentEventDescriptions = new List<string>();

        // The host draws the day's events and syncs their text to the clients.
        public static void ApplyEvents()
        {
            var seed = StartOfRound.Instance.randomMapSeed;
            currentEvents = Draw(seed, out currentEventDescriptions);
            Net.Get().textUI.Value = Text(currentEvents, currentEventDescriptions);
        }

        // The forced names first, then a weighted draw without repeats until the day's count is
        // reached; each event shows one of its descriptions, tinted with its kind's colour.
        internal static List<MEvent> Draw(int seed, out List<string> descriptions)
        {
            var rng = new System.Random(seed);
            var left = new List<MEvent>(events);
            var picked = new List<MEvent>();
            foreach (var name in Forced ?? new string[0])
            {
                var e = left.Find(x => x.Name() == name);
                if (e != null) { picked.Add(e); left.Remove(e); }
            }
            int want = rng.Next(MinEvents, Mathf.Max(MinEvents, MaxEvents) + 1);
            while (picked.Count < want && left.Count > 0)
            {
                int total = 0;
                foreach (var e in left) total += e.Weight;
                int roll = rng.Next(total), i = 0;
                while (roll >= left[i].Weight) roll -= left[i++].Weight;
                picked.Add(left[i]);
                left.RemoveAt(i);
            }
            descriptions = new List<string>();
            foreach (var e in picked)
                descriptions.Add("<color=" + e.ColorHex + ">" + e.Descriptions[rng.Next(e.Descriptions.Count)] + "</color>");
            return picked;
        }

        // The UI text: the events under a header per kind, then other facts of the day.
        internal static string Text(List<MEvent> evs, List<string> descriptions)
        {
            var sb = new StringBuilder("Events:\n");
            for (int t = 0; t < MEvent.Headers.Length; t++)
            {
                bool header = false;
                for (int i = 0; i < evs.Count; i++)
                {
                    if ((int)evs[i].Type != t) continue;
                    if (!header) sb.Append("- <color=").Append(MEvent.Colours[t]).Append('>').Append(MEvent.Headers[t]).Append("</color>\n");
                    header = true;
                    sb.Append("- ").Append(descriptions[i]).Append('\n');
                }
            }
            sb.Append("Other:\n- <color=#FFFFFF>Time speed x")
              .Append((1f / Mathf.Max(0.01f, Manager.inverseTimeSpeedMultiplier)).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture))
              .Append("</color>\n");
            return sb.ToString();
        }
    }
}

namespace BrutalCompanyMinus
{
    public class SyncedText
    {
        public string Value = "";
    }

    // Carries the host's event text to every player.
    public class Net : NetworkBehaviour
    {
        public static Net Instance { get; private set; }
        public SyncedText textUI = new SyncedText();

        internal static Net Get()
        {
            if (Instance != null) return Instance;
            var go = new GameObject("BrutalCompanyMinus.Net");
            DontDestroyOnLoad(go);
            return Instance = go.AddComponent<Net>();
        }
    }

    [BepInPlugin("BrutalCompanyMinus", "BrutalCompanyMinus", "0.13.5")]
    public class Plugin : BaseUnityPlugin
    {
        private static float _applied = 1f;

        private void Awake()
        {
            var h = new Harmony("BrutalCompanyMinus");
            h.Patch(AccessTools.Method(typeof(RoundManager), nameof(RoundManager.LoadNewLevel)), prefix: new HarmonyMethod(typeof(Plugin), nameof(OnLevelLoad)));
            h.Patch(AccessTools.Method(typeof(StartOfRound), nameof(StartOfRound.ShipHasLeft)), postfix: new HarmonyMethod(typeof(Plugin), nameof(OnShipLeft)));
        }

        // The host rolls and applies the day's events; a client receives the text the host's roll
        // made (the remote host is not here: its roll is the same draw from the round's shared map seed). The day's clock speed follows the
        // time-speed setting until the ship leaves.
        private static void OnLevelLoad()
        {
            var nm = NetworkManager.Singleton;
            if (nm == null || nm.IsServer) Minus.EventManager.ApplyEvents();
            else
            {
                var evs = Minus.EventManager.Draw(StartOfRound.Instance.randomMapSeed, out var d);
                Net.Get().textUI.Value = Minus.EventManager.Text(evs, d);
            }
            _applied = 1f / Mathf.Max(0.01f, Minus.Manager.inverseTimeSpeedMultiplier);
            TimeOfDay.Instance.globalTimeSpeedMultiplier *= _applied;
        }

        private static void OnShipLeft()
        {
            TimeOfDay.Instance.globalTimeSpeedMultiplier /= _applied;
            _applied = 1f;
        }
    }
}
