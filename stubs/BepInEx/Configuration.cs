// Stand-in for the BepInEx mod loader: config files (BepInEx/config/<GUID>.cfg in its [Section] / Key = Value text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    public class ConfigDefinition : IEquatable<ConfigDefinition>
    {
        public string Section { get; }
        public string Key { get; }

        public ConfigDefinition(string section, string key) { Section = section; Key = key; }

        public bool Equals(ConfigDefinition o) => o != null && o.Section == Section && o.Key == Key;
        public override bool Equals(object o) => Equals(o as ConfigDefinition);
        public override int GetHashCode() => (Section + "\n" + Key).GetHashCode();
        public override string ToString() => Section + "." + Key;
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public ConfigDescription(string description) { Description = description ?? ""; }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile file, ConfigDefinition def, Type type, object defaultValue, ConfigDescription desc)
        {
            ConfigFile = file; Definition = def; SettingType = type; DefaultValue = defaultValue; Description = desc;
        }

        public string GetSerializedValue() => ConfigFile.ToText(BoxedValue, SettingType);

        /// <summary>Sets the value from its file text; text that doesn't parse leaves the value as it was.</summary>
        public void SetSerializedValue(string text)
        {
            // A value that fails to parse is dropped silently here, whereas BepInEx logs a warning
            // that the setting could not be parsed and keeps the old value.
            try { BoxedValue = ConfigFile.FromText(text, SettingType); } catch { }
        }

        internal void WriteTo(TextWriter w)
        {
            foreach (var line in Description.Description.Split('\n'))
                if (line.Trim().Length > 0) w.WriteLine("## " + line.TrimEnd('\r'));
            w.WriteLine("# Setting type: " + SettingType.Name);
            w.WriteLine("# Default value: " + ConfigFile.ToText(DefaultValue, SettingType));
            if (SettingType.IsEnum)
                w.WriteLine("# Acceptable values: " + string.Join(", ", Enum.GetNames(SettingType)));
            w.WriteLine(Definition.Key + " = " + GetSerializedValue());
            w.WriteLine();
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        T _value;

        internal ConfigEntry(ConfigFile file, ConfigDefinition def, T defaultValue, ConfigDescription desc)
            : base(file, def, typeof(T), defaultValue, desc) { _value = defaultValue; }

        public T Value
        {
            get => _value;
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                // No SettingChanged event exists or fires here, while BepInEx's ConfigEntry raises
                // one on each change of Value.
                ConfigFile.OnSettingChanged(this);
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }

    public class ConfigFile
    {
        readonly object _lk = new object();
        readonly Dictionary<ConfigDefinition, ConfigEntryBase> _entries = new Dictionary<ConfigDefinition, ConfigEntryBase>();
        readonly Dictionary<ConfigDefinition, string> _orphans = new Dictionary<ConfigDefinition, string>();
        readonly BepInPlugin _owner;
        bool _loading;   // values read from the file don't write it back one by one

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata)
        {
            ConfigFilePath = Path.GetFullPath(configPath);
            _owner = ownerMetadata;
            if (File.Exists(ConfigFilePath)) Reload();
            else if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
            => Bind(new ConfigDefinition(section, key), defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(ConfigDefinition def, T defaultValue, ConfigDescription description = null)
        {
            if (!IsSupported(typeof(T))) throw new ArgumentException("Type " + typeof(T) + " is not supported by the config system");
            lock (_lk)
            {
                if (_entries.TryGetValue(def, out var old)) return (ConfigEntry<T>)old;
                var e = new ConfigEntry<T>(this, def, defaultValue, description ?? new ConfigDescription(""));
                _entries[def] = e;
                if (_orphans.TryGetValue(def, out var text))
                {
                    _loading = true;
                    try { e.SetSerializedValue(text); } finally { _loading = false; }
                    _orphans.Remove(def);
                }
                Save();
                return e;
            }
        }

        /// <summary>Reads the file: values of bound keys are applied, others kept for when they are bound.</summary>
        public void Reload()
        {
            lock (_lk)
            {
                _loading = true;
                try { ReadFile(); } finally { _loading = false; }
            }
        }

        void ReadFile()
        {
            string section = "";
            foreach (var raw in File.ReadAllLines(ConfigFilePath))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2).Trim(); continue; }
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                var def = new ConfigDefinition(section, line.Substring(0, eq).Trim());
                var value = line.Substring(eq + 1).Trim();
                if (_entries.TryGetValue(def, out var e)) e.SetSerializedValue(value);
                else _orphans[def] = value;
            }
        }

        public void Save()
        {
            lock (_lk)
            {
                var sb = new StringBuilder();
                using (var w = new StringWriter(sb, CultureInfo.InvariantCulture))
                {
                    w.NewLine = "\n";
                    if (_owner != null)
                    {
                        w.WriteLine("## Settings file was created by plugin " + _owner.Name + " v" + _owner.Version);
                        w.WriteLine("## Plugin GUID: " + _owner.GUID);
                        w.WriteLine();
                    }
                    var sections = _entries.Keys.Select(d => d.Section).Concat(_orphans.Keys.Select(d => d.Section))
                        .Distinct().OrderBy(s => s, StringComparer.Ordinal);
                    foreach (var section in sections)
                    {
                        w.WriteLine("[" + section + "]");
                        w.WriteLine();
                        foreach (var e in _entries.Values.Where(e => e.Definition.Section == section))
                            e.WriteTo(w);
                        foreach (var kv in _orphans.Where(kv => kv.Key.Section == section))
                        {
                            w.WriteLine(kv.Key.Key + " = " + kv.Value);
                            w.WriteLine();
                        }
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
                File.WriteAllText(ConfigFilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        internal void OnSettingChanged(ConfigEntryBase entry)
        {
            if (!_loading) Save();
        }

        /// <summary>
        /// Only enums, bool, int, float and string are accepted here, so Bind throws for other
        /// types; the BepInEx type converter also handles types such as double and long.
        /// </summary>
        static bool IsSupported(Type t) =>
            t.IsEnum || t == typeof(bool) || t == typeof(int) || t == typeof(float) || t == typeof(string);

        internal static string ToText(object value, Type t)
        {
            if (t == typeof(bool)) return ((bool)value) ? "true" : "false";
            if (t == typeof(string)) return Escape((string)value ?? "");
            if (t == typeof(float)) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object FromText(string text, Type t)
        {
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t == typeof(string)) return Unescape(text);
            if (t == typeof(int)) return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // A string value stays on one line: backslash, tab and line breaks are written as escapes.
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
