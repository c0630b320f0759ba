using System;
using System.Collections.Generic;
using GameNetcodeStuff;
using HarmonyLib;
using PerfWatcher;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace PerfWatcher.DayInfo
{
#region per-day weather data

    /// A weather type, its name and its share of the roll.
    internal sealed class WxEntry
    {
        public int Type;
        public string Name;
        public int W;
    }
    /// The inputs the day's weather came out of, so I can show the odds without re-rolling.
    internal sealed class Roll
    {
        /// <summary>
        /// PrevKnown says whether Prev holds a real value.
        /// </summary>
        public int Prev;            public bool PrevKnown;
        public float Diff;
        public List<WxEntry> List;
        public int Total;
        public bool FirstDay, FromHost;
    }
    /// Everything the Day Info panel shows about weather.
    internal sealed class WxView
    {
        public bool Available, Pending, Uncertain, FirstDay, Changed, OnMoon;
        /// <summary>
        /// int.MinValue is the starting value before any weather type is set.
        /// </summary>
        public int Type = int.MinValue;
        public string Shown, Color, StartedAs, Yesterday;
        public List<string> Parts = new List<string>();
        public bool UsualPending;
        /// <summary>
        /// -1 is the starting value for each of these before anything is filled in.
        /// </summary>
        public double Today = -1, Usual = -1, ClearToday = -1, ClearUsual = -1;
    }

#endregion
}
