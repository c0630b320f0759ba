using System;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine.InputSystem;

namespace PerfWatcher
{
    // Where the overlay keys come from. When LethalCompanyInputUtils is present the keys are
    // registered as rebindable actions, so they appear in the game's controls menu. Without it
    // the config values are parsed and polled directly.
    internal static class Keys
    {
        public const string InputUtilsGuid = "com.rune580.LethalCompanyInputUtils";

        static Combo _toggle, _page, _snap, _day, _dayView;
        static object _iu;

        public static void Init()
        {
            _toggle = Combo.Parse(Cfg.ToggleKey.Value, Key.P);
            _page = Combo.Parse(Cfg.PageKey.Value, Key.P);
            _snap = Combo.Parse(Cfg.SnapshotKey.Value, Key.P);
            _day = Combo.Parse(Cfg.DayKey.Value, Key.I);
            _dayView = Combo.Parse(Cfg.DayViewKey.Value, Key.I);

            // CreateInputUtils() is kept in its own method so the InputUtils type is touched
            // only once the plugin is known to be present.
            if (Chainloader.PluginInfos.ContainsKey(InputUtilsGuid))
            {
                try { _iu = CreateInputUtils(); }
                catch (Exception ex)
                {
                    Plugin.Log.LogWarning("InputUtils keybinds unavailable, using config keys: " + ex.Message);
                    _iu = null;
                }
            }
        }

        static object CreateInputUtils() => new PerfInputs();

        public static string Describe()
        {
            if (_iu != null) return "the PerfWatcher key (default P, see controls menu)";
            return _toggle.ToString();
        }

        public static string PageHint() => _page.ToString();
        public static string SnapHint() => _snap.ToString();

        // New Input System keyboard, polled every frame.
        public static KeyAction Poll()
        {
            Keyboard kb = Keyboard.current;
            if (kb == null) return KeyAction.None;

            bool wt, wp, ws;
            if (_iu != null) ReadInputUtils(out wt, out wp, out ws);
            else { wt = Pressed(kb, _toggle.Key); wp = Pressed(kb, _page.Key); ws = Pressed(kb, _snap.Key); }

            if (!wt && !wp && !ws) return KeyAction.None;

            bool sh = kb.shiftKey.isPressed, ct = kb.ctrlKey.isPressed, al = kb.altKey.isPressed;

            KeyAction a = KeyAction.None;

            // Snapshot first: a key with a modifier must never also move the page.
            if      (ws && _snap.ModsMatch(sh, ct, al))   a = KeyAction.Snapshot;
            else if (wp && _page.ModsMatch(sh, ct, al))   a = KeyAction.Page;
            else if (wt && _toggle.ModsMatch(sh, ct, al)) a = KeyAction.Toggle;

            // Typing into the in-game chat or terminal is not a key press for the overlay.
            if (a != KeyAction.None && IsTyping()) return KeyAction.None;

            return a;
        }

        // Separate keys for the Day Info panel and its view.
        public static KeyAction PollDay()
        {
            Keyboard kb = Keyboard.current;
            if (kb == null) return KeyAction.None;

            bool wd, wv;
            if (_iu != null) ReadDayInputUtils(out wd, out wv);
            else { wd = Pressed(kb, _day.Key); wv = Pressed(kb, _dayView.Key); }
            if (!wd && !wv) return KeyAction.None;

            bool sh = kb.shiftKey.isPressed, ct = kb.ctrlKey.isPressed, al = kb.altKey.isPressed;
            KeyAction a = KeyAction.None;
            if      (wv && _dayView.ModsMatch(sh, ct, al)) a = KeyAction.DayView;
            else if (wd && _day.ModsMatch(sh, ct, al))     a = KeyAction.DayToggle;

            if (a != KeyAction.None && IsTyping()) return KeyAction.None;
            return a;
        }

        static bool Pressed(Keyboard kb, Key k)
        {
            try { return k != Key.None && kb[k].wasPressedThisFrame; } catch { return false; }
        }

        static void ReadInputUtils(out bool t, out bool p, out bool s)
        {
            var a = (PerfInputs)_iu;
            t = a.Toggle   != null && a.Toggle.WasPressedThisFrame();
            p = a.Page     != null && a.Page.WasPressedThisFrame();
            s = a.Snapshot != null && a.Snapshot.WasPressedThisFrame();
        }

        static void ReadDayInputUtils(out bool d, out bool v)
        {
            var a = (PerfInputs)_iu;
            d = a.Day     != null && a.Day.WasPressedThisFrame();
            v = a.DayView != null && a.DayView.WasPressedThisFrame();
        }

        // The overlay keys are ordinary letter keys, so they are ignored while the local player
        // is typing in chat or the terminal, or while a UI input field has keyboard focus.
        static bool IsTyping()
        {
            try
            {
                var gnm = GameNetworkManager.Instance;
                var p = gnm != null ? gnm.localPlayerController : null;
                if (p != null && (p.isTypingChat || p.inTerminalMenu)) return true;

                var es = UnityEngine.EventSystems.EventSystem.current;
                if (es == null) return false;
                var go = es.currentSelectedGameObject;
                if (go == null) return false;

                var tmp = go.GetComponent<TMPro.TMP_InputField>();
                if (tmp != null && tmp.isFocused) return true;

                var ui = go.GetComponent<UnityEngine.UI.InputField>();
                return ui != null && ui.isFocused;
            }
            catch { return false; }
        }
    }

    // Rebindable actions for LethalCompanyInputUtils. The display names are what the player
    // reads in the controls menu.
    internal class PerfInputs : LethalCompanyInputUtils.Api.LcInputActions
    {
        [LethalCompanyInputUtils.Api.InputAction("<Keyboard>/p", Name = "PerfWatcher overlay")]
        public UnityEngine.InputSystem.InputAction Toggle { get; set; }

        [LethalCompanyInputUtils.Api.InputAction("<Keyboard>/p", Name = "PerfWatcher page (+Shift)")]
        public UnityEngine.InputSystem.InputAction Page { get; set; }

        [LethalCompanyInputUtils.Api.InputAction("<Keyboard>/p", Name = "PerfWatcher snapshot (+Ctrl)")]
        public UnityEngine.InputSystem.InputAction Snapshot { get; set; }

        [LethalCompanyInputUtils.Api.InputAction("<Keyboard>/i", Name = "Day Info panel")]
        public UnityEngine.InputSystem.InputAction Day { get; set; }

        [LethalCompanyInputUtils.Api.InputAction("<Keyboard>/i", Name = "Day Info view (+Shift)")]
        public UnityEngine.InputSystem.InputAction DayView { get; set; }
    }
}
