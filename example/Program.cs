// Host example: plays the game's and the loader's part for the plug-in. It makes a game folder, installs the
// payload (the plug-in and, unless --bare, the mod stand-ins) into BepInEx/plugins, starts the loader stand-in
// and the game flow, then runs frames while it reads commands from standard input, one a line.
// Usage: Host [--root DIR] [--bare]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;

/// <summary>
/// Static state shared by the command loop and the frame runner: `log` fills PendingLogs, and Frame
/// empties it, using LogSources to turn each name into a logger.
/// </summary>
static class Program
{
    /// <summary>
    /// Numbers on command lines are read the same way in every locale, so "16.7" is always sixteen
    /// point seven.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Each entry is a source name, a line count and the text. Entries stay queued until the next
    /// Frame, so several `log` commands before one `frames` all land in that one frame.
    /// </summary>
    static readonly List<(string Source, int N, string Text)> PendingLogs = new();
    /// <summary>
    /// There is one log source per name, made on first use and reused for the rest of the run.
    /// </summary>
    static readonly Dictionary<string, ManualLogSource> LogSources = new();

    static int Main(string[] args)
    {
        string root = null;
        bool bare = false;
        // `--root` takes the next argument as its value. A `--root` given last, or any unknown
        // argument, prints the usage line and exits with 2.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--root" && i + 1 < args.Length) root = args[++i];
            else if (args[i] == "--bare") bare = true;
            else { Console.Error.WriteLine("usage: Host [--root DIR] [--bare]"); return 2; }
        }
        // Without `--root`, each run gets a fresh folder under the temp directory, named with the
        // first 8 hex digits of a new GUID. A relative `--root` is made absolute.
        root = Path.GetFullPath(root ?? Path.Combine(Path.GetTempPath(), "perfwatcher-game-" + Guid.NewGuid().ToString("N").Substring(0, 8)));
        Say("game folder: " + root);

        string plugins = Path.Combine(root, "BepInEx", "plugins");
        Directory.CreateDirectory(plugins);
        string payload = Path.Combine(AppContext.BaseDirectory, "payload");
        Install(Path.Combine(payload, "plugin"), plugins);
        // With `--bare`, only the plug-in is installed, so it runs with no other mods beside it.
        if (!bare) Install(Path.Combine(payload, "mods"), plugins);

        // This runs after both installs, so the copied files are already in the folder when the
        // loader starts on root.
        Chainloader.Start(root);
        Say("plugins loaded: " + string.Join(", ", Chainloader.PluginInfos.Values.Select(p => p.Metadata.GUID)));
        // The game's objects are made only after the plug-ins have been loaded.
        GameFlow.Boot();
        Say("game booted");

        string line;
        // The loop ends at the end of standard input or on `quit`. Both paths reach Engine.Quit
        // below.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // parts[0] always exists, because the line is non-empty after Trim. The whole line
            // goes along for `set`. A failing command is only reported, so one bad line does not
            // end the session; a missing argument, for example, surfaces here as an index error.
            try { Run(parts[0], parts.Skip(1).ToArray(), line); }
            catch (Exception e) { Say("error: " + line + ": " + e.Message); }
        }
        Engine.Quit();
        Say("quit");
        return 0;
    }

    static void Run(string verb, string[] a, string line)
    {
        switch (verb)
        {
            // `frames N [MS]` runs N frames of MS milliseconds each, 16.7 by default. For example,
            // `frames 60 33.3` runs sixty frames of 33.3 ms.
            case "frames":
                int n = int.Parse(a[0], Inv);
                double ms = a.Length > 1 ? double.Parse(a[1], Inv) : 16.7;
                for (int i = 0; i < n; i++) Frame(ms);
                Say("frames " + n + " done, frame " + Time.frameCount);
                break;
            case "key":
                // The press is only queued, so a following `frames` command is needed before the
                // plug-in sees it.
                var (key, shift, ctrl, alt) = ParseCombo(a[0]);
                Engine.PressNextFrame(key, shift, ctrl, alt);
                Say("key " + a[0] + " next frame");
                break;
            case "gui":
                // Each label from the last repaint is printed as its rectangle, then one `| ` line
                // per line of its text. A null text prints one empty line.
                var labels = Engine.LastRepaintLabels;
                Say("gui " + labels.Count + " labels");
                foreach (var l in labels)
                {
                    Say(string.Format(Inv, "label x={0:0.##} y={1:0.##} w={2:0.##} h={3:0.##}", l.Rect.x, l.Rect.y, l.Rect.width, l.Rect.height));
                    foreach (var t in (l.Text ?? "").Split('\n')) Say("| " + t.TrimEnd('\r'));
                }
                break;
            case "log":
                // `log SOURCE N TEXT...` joins the remaining words with single spaces, so runs of
                // spaces in the text collapse to one.
                PendingLogs.Add((a[0], int.Parse(a[1], Inv), string.Join(" ", a.Skip(2))));
                Say("log " + a[0] + " " + a[1] + " lines next frame");
                break;
            case "set":
                // The value is the rest of the line as typed, inner spaces kept.
                int at = line.IndexOf(a[0], 3, StringComparison.Ordinal) + a[0].Length;
                Say(Set(a[0], at < line.Length ? line.Substring(at + 1) : ""));
                break;
            case "cost":
                // A stand-in mod's per-frame cost lives in the public static double CostMs of one of its types.
                var cost = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name == a[0]).SelectMany(x => x.GetTypes())
                    .FirstOrDefault(t => t.GetField("CostMs", BindingFlags.Public | BindingFlags.Static) != null);
                // The setting goes through Set under the type's full name, so the value is
                // converted to the field's type there.
                Say(cost == null ? "no stand-in mod " + a[0] + " with a cost" : Set(cost.FullName + ".CostMs", a[1]));
                break;
            default:
                // GameFlow.Command gives null for a verb it does not know, which turns into the
                // unknown-command reply.
                Say(GameFlow.Command(verb, a) ?? "unknown command: " + line);
                break;
        }
    }

    // One frame; log lines asked for with `log` are written just before it.
    static void Frame(double ms)
    {
        // Queued lines are written in the order they were asked for, before the engine frame, so
        // the plug-in counts them within that frame.
        foreach (var (source, n, text) in PendingLogs)
        {
            if (!LogSources.TryGetValue(source, out var log)) LogSources[source] = log = BepInEx.Logging.Logger.CreateLogSource(source);
            for (int i = 0; i < n; i++) log.LogInfo(text);
        }
        // The queue is cleared, so each `log` request is written only once.
        PendingLogs.Clear();
        Engine.RunFrame(ms);
    }

    // "P", "Shift+P", "Ctrl+Alt+O", "F9", "1"
    static (Key, bool, bool, bool) ParseCombo(string combo)
    {
        // Every part but the last is a modifier and the last is the key. "Ctrl+Alt+O" sets ctrl
        // and alt with key O. An empty last part, as in "Shift+", fails as an unknown key.
        bool shift = false, ctrl = false, alt = false;
        var parts = combo.Split('+');
        foreach (var m in parts.Take(parts.Length - 1))
        {
            switch (m.ToLowerInvariant())
            {
                case "shift": shift = true; break;
                case "ctrl": case "control": ctrl = true; break;
                case "alt": alt = true; break;
                default: throw new ArgumentException("unknown modifier " + m);
            }
        }
        string name = parts[parts.Length - 1];
        // A lone digit is matched to the Input System's Digit keys, so "1" becomes Digit1. Other
        // names are matched to Key case-insensitively, so "f9" gives F9.
        if (name.Length == 1 && char.IsDigit(name[0])) name = "Digit" + name;
        if (!Enum.TryParse(name, true, out Key key)) throw new ArgumentException("unknown key " + name);
        return (key, shift, ctrl, alt);
    }

    // `set TYPE.MEMBER VALUE`: a static field or property of a loaded type, VALUE converted to its type
    // (a string[] as a|b|c, "null" for null).
    static string Set(string target, string value)
    {
        // Everything before the last dot is the type's full name. "A.B.C.Field" looks for type
        // A.B.C in the first loaded assembly that has it. A target without a dot finds no type.
        int dot = target.LastIndexOf('.');
        var type = dot < 0 ? null : AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(target.Substring(0, dot), false)).FirstOrDefault(x => x != null);
        if (type == null) return "no type for " + target;
        // NonPublic is included, so private static members can be set too.
        const BindingFlags F = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        string name = target.Substring(dot + 1);
        // A field wins. A property is looked up only when no field has the name.
        var f = type.GetField(name, F);
        var p = f == null ? type.GetProperty(name, F) : null;
        var mt = f?.FieldType ?? p?.PropertyType;
        if (mt == null) return "no static member " + target;
        // "null" gives null for any member type, including a string. An enum is parsed ignoring
        // case. Any other value goes through Convert.ChangeType with the invariant culture, after
        // a nullable type is unwrapped, so "2.5" gives 2.5f for a float? member.
        object v = value == "null" ? null : mt == typeof(string[]) ? value.Split('|')
            : mt.IsEnum ? Enum.Parse(mt, value, true) : Convert.ChangeType(value, Nullable.GetUnderlyingType(mt) ?? mt, Inv);
        // The target is null because the member is static.
        if (f != null) f.SetValue(null, v); else p.SetValue(null, v);
        return "set " + target + " = " + value;
    }

    static void Install(string from, string to)
    {
        // A missing payload folder is reported and skipped, not treated as an error.
        if (!Directory.Exists(from)) { Say("no payload at " + from); return; }
        // Only the top-level files are copied. Existing files are overwritten, so re-running with
        // the same `--root` refreshes the plug-in.
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
    }

    static void Say(string s)
    {
        // Every output line, including each line of a multi-line message, starts with "> " and has
        // its trailing carriage return removed.
        foreach (var l in s.Split('\n')) Console.WriteLine("> " + l.TrimEnd('\r'));
    }
}
