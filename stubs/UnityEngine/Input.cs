// Stand-in for the Unity engine: Input System keyboard and actions (key presses come from the host through
// Engine.PressNextFrame), the EventSystem, and the UI/TextMeshPro input fields the plug-in checks for focus.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, OEM1, OEM2, OEM3, OEM4, OEM5
    }

    public abstract class InputControl
    {
        public string name { get; internal set; }
        public string path => "/" + device?.name + "/" + name;
        public InputDevice device { get; internal set; }
        public override string ToString() => "Key:" + path;
    }

    // A button is pressed when any of its keys is down in the current input update. A host press lasts one
    // frame (pressed and released within it), so every frame a key is down is a frame it was pressed.
    public class ButtonControl : InputControl
    {
        internal Key[] m_keys;
        public bool isPressed => Any(Keyboard.s_now);
        public bool wasPressedThisFrame => Any(Keyboard.s_now);
        bool Any(HashSet<Key> set) { foreach (var k in m_keys) if (set.Contains(k)) return true; return false; }
    }
    public class KeyControl : ButtonControl
    {
    }

    public class InputDevice
    {
        public string name { get; internal set; }
    }

    public class Keyboard : InputDevice
    {
        internal static HashSet<Key> s_now = new HashSet<Key>(), s_pending = new HashSet<Key>();
        static readonly Keyboard s_current = new Keyboard();
        /// <summary>
        /// This is never null here, since one keyboard always exists. Unity's Keyboard.current is
        /// null when no keyboard is present.
        /// </summary>
        public static Keyboard current => s_current;
        readonly Dictionary<Key, KeyControl> m_keys = new Dictionary<Key, KeyControl>();

        Keyboard()
        {
            name = "Keyboard";
            foreach (Key k in Enum.GetValues(typeof(Key)))
                if (k != Key.None) m_keys[k] = new KeyControl { m_keys = new[] { k }, device = this, name = ControlName(k) };
            shiftKey = new ButtonControl { m_keys = new[] { Key.LeftShift, Key.RightShift }, device = this, name = "shift" };
            ctrlKey = new ButtonControl { m_keys = new[] { Key.LeftCtrl, Key.RightCtrl }, device = this, name = "ctrl" };
            altKey = new ButtonControl { m_keys = new[] { Key.LeftAlt, Key.RightAlt }, device = this, name = "alt" };
            var all = new List<Key>(m_keys.Keys);
            anyKey = new ButtonControl { m_keys = all.ToArray(), device = this, name = "anyKey" };
        }

        public KeyControl this[Key key] => m_keys.TryGetValue(key, out var c) ? c : throw new ArgumentOutOfRangeException(nameof(key));
        public ButtonControl shiftKey { get; }
        public ButtonControl ctrlKey { get; }
        public ButtonControl altKey { get; }
        public ButtonControl anyKey { get; }

        // Control names as in binding paths: "p", "1", "space", "leftShift", "f9".
        internal static string ControlName(Key k)
        {
            string s = k.ToString();
            if (s.StartsWith("Digit", StringComparison.Ordinal)) return s.Substring(5);
            return char.ToLowerInvariant(s[0]) + s.Substring(1);
        }

        // Resolves a keyboard binding path such as "<Keyboard>/p" or "/Keyboard/leftShift".
        internal ButtonControl FindControl(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int slash = path.LastIndexOf('/');
            string dev = slash > 0 ? path.Substring(0, slash).Trim('<', '>', '/') : "Keyboard";
            if (!dev.Equals("Keyboard", StringComparison.OrdinalIgnoreCase)) return null;
            string c = path.Substring(slash + 1);
            switch (c.ToLowerInvariant())
            {
                case "shift": return shiftKey;
                case "ctrl": return ctrlKey;
                case "alt": return altKey;
                case "anykey": return anyKey;
            }
            if (c.Length == 1 && char.IsDigit(c[0])) c = "Digit" + c;
            return Enum.TryParse(c, true, out Key k) && k != Key.None && !int.TryParse(c, out _) ? this[k] : null;
        }

        // Input update: the keys pressed for this frame replace the previous ones.
        internal static void Update()
        {
            s_now.Clear();
            foreach (var k in s_pending) s_now.Add(k);
            s_pending.Clear();
        }
    }

    /// <summary>
    /// Unity's InputActionType also has Button and PassThrough.
    /// </summary>
    public enum InputActionType { Value }

    public struct InputBinding
    {
        public string path { get; set; }
        public string overridePath { get; set; }
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
    }

    // An action bound to keyboard paths; it reports presses only while enabled, as in Unity.
    public class InputAction
    {
        readonly List<InputBinding> m_bindings = new List<InputBinding>();
        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        /// <summary>
        /// interactions, processors and expectedControlType are ignored here. Unity applies them to
        /// the action and its bindings.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name; this.type = type;
            if (!string.IsNullOrEmpty(binding)) AddBinding(binding);
        }

        public InputAction AddBinding(string path) { m_bindings.Add(new InputBinding { path = path }); return this; }
        public void Enable() => enabled = true;

        IEnumerable<ButtonControl> Controls()
        {
            foreach (var b in m_bindings) { var c = Keyboard.current.FindControl(b.effectivePath); if (c != null) yield return c; }
        }
        public bool WasPressedThisFrame() { if (enabled) foreach (var c in Controls()) if (c.wasPressedThisFrame) return true; return false; }
        public override string ToString() => (name ?? "<Unnamed>") + (m_bindings.Count > 0 ? "[" + m_bindings[0].effectivePath + "]" : "");
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    // The selected object receives keyboard input; the current system is the last one enabled.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Only this class could assign this, and it never does, so it stays null here. In Unity it
        /// follows the selection set through SetSelectedGameObject.
        /// </summary>
        public GameObject currentSelectedGameObject { get; private set; }
        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        internal bool m_focused;
    }

    public class InputField : Selectable
    {
        public bool isFocused => m_focused && isActiveAndEnabled;
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public bool isFocused => m_focused && isActiveAndEnabled;
    }
}
