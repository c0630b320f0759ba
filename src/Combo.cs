using System;
using BepInEx;
using BepInEx.Bootstrap;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace PerfWatcher
{
    // Configurable Input System hotkeys. Accepted strings: "Key", "Shift+F9", "Ctrl+Alt+O"
    // (case-insensitive key names); a single digit maps to its Digit key.
    internal struct Combo
    {
        public bool Shift, Ctrl, Alt;
        public Key Key;

        /// <summary>
        /// Unknown parts are ignored, the fallback key stays when no key part parses, and a later
        /// key part replaces an earlier one.
        /// </summary>
        public static Combo Parse(string s, Key fallback)
        {
            var c = new Combo { Key = fallback };
            if (string.IsNullOrEmpty(s)) return c;
            foreach (string raw in s.Split('+'))
            {
                string part = raw.Trim();
                if (part.Length == 0) continue;
                string low = part.ToLowerInvariant();
                if (low == "shift") { c.Shift = true; continue; }
                if (low == "ctrl" || low == "control") { c.Ctrl = true; continue; }
                if (low == "alt") { c.Alt = true; continue; }
                // Key.None is rejected so a stray "None" keeps the fallback.
                // A digit is tried first: Enum.TryParse would read "2" as the number of another key.
                if (part.Length == 1 && char.IsDigit(part[0]) && Enum.TryParse("Digit" + part, out Key k)) c.Key = k; // "2" -> Digit2
                else if (Enum.TryParse(part, true, out k) && k != Key.None) c.Key = k;
            }
            return c;
        }

        /// <summary>
        /// Modifiers must match exactly: Shift+F9 does not fire while Ctrl is also held.
        /// </summary>
        public bool ModsMatch(bool shift, bool ctrl, bool alt) => Shift == shift && Ctrl == ctrl && Alt == alt;
        /// <summary>
        /// Written as Ctrl, Shift, Alt, then the key, a form Parse reads back.
        /// </summary>
        public override string ToString() => (Ctrl ? "Ctrl+" : "") + (Shift ? "Shift+" : "") + (Alt ? "Alt+" : "") + Key;
    }
}
