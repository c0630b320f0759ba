/*
 * Builds one JSON object at a time in a single reused buffer: Begin clears it and writes the "t"
 * and "ts" keys, the typed writers and nested Obj/Arr calls append members, and End closes the
 * outer brace and returns the text. The _first flag decides whether a comma goes before the next
 * key or item. Each Obj or Arr needs its matching EndObj or EndArr before End, since no nesting
 * stack is kept.
 */
using System;
using System.Globalization;
using System.Text;

namespace PerfWatcher
{
    // Tiny hand-rolled JSON writer. No dictionary allocs, no per-line object graph: one StringBuilder
    // reused across every sample, one string built out at the end, and the caller passes that string
    // on to the log writer.
    internal sealed class Json
    {
        private readonly StringBuilder _sb = new StringBuilder(512);
        /// <summary>
        /// True right after an opening brace or bracket, so the first member written there gets no
        /// leading comma.
        /// </summary>
        private bool _first;

        public Json Begin(string type, double ts) { _sb.Length = 0; _sb.Append('{'); _first = true; return S("t", type).N("ts", ts); }

        private void Key(string k) { if (!_first) _sb.Append(','); _first = false; _sb.Append('"').Append(k).Append("\":"); }

        public Json S(string k, string v) { Key(k); _sb.Append('"').Append(Esc(v)).Append('"'); return this; }
        public Json N(string k, double v) { Key(k); _sb.Append(N(v)); return this; }
        public Json I(string k, long v) { Key(k); _sb.Append(v.ToString(CultureInfo.InvariantCulture)); return this; }
        public Json B(string k, bool v) { Key(k); _sb.Append(v ? "true" : "false"); return this; }
        /// <summary>
        /// The value is appended unescaped, so the caller must pass valid JSON text.
        /// </summary>
        public Json Raw(string k, string raw) { Key(k); _sb.Append(raw); return this; }

        public Json Obj(string k) { Key(k); _sb.Append('{'); _first = true; return this; }
        /// <summary>
        /// Resets _first to false because the closed object is itself a member, so the next key
        /// needs a comma.
        /// </summary>
        public Json EndObj() { _sb.Append('}'); _first = false; return this; }

        public Json Arr(string k) { Key(k); _sb.Append('['); _first = true; return this; }
        public Json EndArr() { _sb.Append(']'); _first = false; return this; }
        public Json ItemS(string v) { if (!_first) _sb.Append(','); _first = false; _sb.Append('"').Append(Esc(v)).Append('"'); return this; }
        public Json ItemPair(string name, double v) { if (!_first) _sb.Append(','); _first = false; _sb.Append("[\"").Append(Esc(name)).Append("\",").Append(N(v)).Append(']'); return this; }
        public Json ItemRaw(string raw) { if (!_first) _sb.Append(','); _first = false; _sb.Append(raw); return this; }

        public string End() { _sb.Append('}'); return _sb.ToString(); }

        public static string N(double v)
        {
            // JSON has no literal for NaN or infinity, so they are written as 0.
            if (double.IsNaN(v) || double.IsInfinity(v)) return "0";
            // Example: 3.14159 becomes "3.14", and 2.0 becomes "2".
            return Math.Round(v, 2).ToString("0.##", CultureInfo.InvariantCulture);
        }

        public static string Esc(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            StringBuilder b = null;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Control characters below 32 other than newline, carriage return and tab become a
                // space.
                bool bad = c == '"' || c == '\\' || c < 32;
                if (bad)
                {
                    // Created only at the first escaped character and seeded with the prefix
                    // before it. If nothing needs escaping, the input string is returned without
                    // allocating.
                    if (b == null) b = new StringBuilder(s, 0, i, s.Length + 8);
                    if (c == '"') b.Append("\\\"");
                    else if (c == '\\') b.Append("\\\\");
                    else if (c == '\n') b.Append("\\n");
                    else if (c == '\r') b.Append("\\r");
                    else if (c == '\t') b.Append("\\t");
                    else b.Append(' ');
                    continue;
                }
                if (b != null) b.Append(c);
            }
            return b != null ? b.ToString() : s;
        }
    }
}
