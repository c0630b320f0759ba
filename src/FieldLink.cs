/*
 * Gives lazy, self-disabling access to a fixed list of public static fields on a type found by
 * name. Callers check Ready before reading; the typed getters read field i by its position in the
 * names passed to the constructor, and give null or the default while off or on a type mismatch.
 */
using System.Reflection;

namespace PerfWatcher
{
    /// <summary>
    /// A mod's own public static fields, reached by member name and checked once: if the type or
    /// any field is missing, the line stays off; three read errors in a row turn it off too.
    /// </summary>
    internal sealed class FieldLink
    {
        private readonly string _typeName, _label;
        private readonly string[] _names;
        private FieldInfo[] _fields;
        private bool _looked, _dead;
        private int _fails;

        internal FieldLink(string typeName, string label, params string[] names)
        {
            _typeName = typeName;
            _label = label;
            _names = names;
        }

        /// <summary>
        /// Before frame 120 it returns false without marking the lookup done, so later calls try
        /// again. After the one lookup the outcome holds for the session: a missing type or field,
        /// or any exception, turns the link off for good.
        /// </summary>
        internal bool Ready()
        {
            if (_dead) return false;
            if (_looked) return true;
            // Give the integration's static constructor its chance to create the roots.
            if (UnityEngine.Time.frameCount < 120) return false;
            _looked = true;
            try
            {
                var t = DayInfo.Refl.T(_typeName);
                if (t == null) { _dead = true; return false; }
                var f = new FieldInfo[_names.Length];
                for (int i = 0; i < _names.Length; i++)
                {
                    // Only public static fields are matched; an instance or non-public field
                    // counts as missing.
                    f[i] = t.GetField(_names[i], BindingFlags.Static | BindingFlags.Public);
                    if (f[i] == null)
                    {
                        _dead = true;
                        Plugin.Log.LogWarning(_label + " found but " + _typeName + "." + _names[i]
                                            + " is missing; Day Info won't show its line");
                        return false;
                    }
                }
                _fields = f;
                return true;
            }
            catch { _dead = true; return false; }
        }

        private void Fail()
        {
            // Any successful read resets the count, so only errors in a row count: fail, fail,
            // success, fail leaves it at 1.
            if (++_fails >= 3 && !_dead)
            {
                _dead = true;
                Plugin.Log.LogWarning(_label + " integration turned off for this session after 3 errors in a row");
            }
        }

        internal object Get(int i)
        {
            if (_dead || _fields == null || i < 0 || i >= _fields.Length) return null;
            try { var v = _fields[i].GetValue(null); _fails = 0; return v; }
            catch { Fail(); return null; }
        }

        internal string Str(int i)  { return Get(i) as string; }
        internal bool Bool(int i)   { var v = Get(i); return v is bool && (bool)v; }
        /// <summary>
        /// The boxed type must match exactly, so a long field read by Int, or a double field read
        /// by Float, gives def.
        /// </summary>
        internal int Int(int i, int def) { var v = Get(i); return v is int ? (int)v : def; }
        internal float Float(int i, float def) { var v = Get(i); return v is float ? (float)v : def; }
    }
}
