using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace PerfWatcher.Tests
{
    /// <summary>
    /// Runs the built host example as a child process in a fresh game folder, with a command script
    /// on its standard input, and reads back what it printed and wrote.
    /// </summary>
    public sealed class HostRun
    {
        public string Root, Output;
        public int ExitCode;

        static readonly string RepoRoot = FindRoot();

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "PerfWatcher.sln"))) d = d.Parent;
            return d?.FullName ?? throw new InvalidOperationException("PerfWatcher.sln not found above the test folder");
        }

        /// <summary>The mod stand-ins the host installs unless --bare.</summary>
        public static string PayloadMods => Path.Combine(Path.GetDirectoryName(HostDll()), "payload", "mods");

        static string HostDll()
        {
            var bin = Path.Combine(RepoRoot, "example", "bin");
            return Directory.GetFiles(bin, "Host.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
        }

        /// <summary>A fresh game folder, optionally with settings written as a user would before the start.</summary>
        public static string NewRoot(string cfg = null)
        {
            var root = Path.Combine(Path.GetTempPath(), "pw-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            if (cfg != null)
            {
                Directory.CreateDirectory(Path.Combine(root, "BepInEx", "config"));
                File.WriteAllText(Path.Combine(root, "BepInEx", "config", "talvotor.perfwatcher.cfg"), cfg);
            }
            return root;
        }

        public static HostRun Run(string script, string cfg = null, bool bare = false, string root = null)
        {
            root ??= NewRoot(cfg);
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            psi.ArgumentList.Add(HostDll());
            psi.ArgumentList.Add("--root"); psi.ArgumentList.Add(root);
            if (bare) psi.ArgumentList.Add("--bare");
            using var p = Process.Start(psi);
            var err = p.StandardError.ReadToEndAsync();
            var outp = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(script.Replace("\r", ""));
            p.StandardInput.Close();
            if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("host did not finish"); }
            return new HostRun { Root = root, Output = outp.Result + err.Result, ExitCode = p.ExitCode };
        }

        /// <summary>The label and text lines of each `gui` the run printed, in order.</summary>
        public string[] Guis() => Output.Split("> gui ").Skip(1)
            .Select(c => string.Join("\n", c.Split('\n').Skip(1).TakeWhile(l => l.StartsWith("> |") || l.StartsWith("> label")))).ToArray();

        public string PerfDir => Path.Combine(Root, "BepInEx", "PerfWatcher");

        public string[] SessionFiles() => Directory.Exists(PerfDir)
            ? Directory.GetFiles(PerfDir, "perf-*.jsonl").OrderBy(f => f).ToArray() : Array.Empty<string>();

        /// <summary>Every line of the newest session file, parsed.</summary>
        public List<JsonElement> Lines()
        {
            var f = SessionFiles();
            Assert.True(f.Length > 0, "no session file; host output:\n" + Output);
            return File.ReadAllLines(f[^1]).Where(l => l.Length > 0).Select(l => JsonDocument.Parse(l).RootElement).ToList();
        }

        public List<JsonElement> Of(string type) => Lines().Where(l => l.GetProperty("t").GetString() == type).ToList();

        public static List<string> Events(List<JsonElement> lines) =>
            lines.Where(l => l.GetProperty("t").GetString() == "context").Select(l => l.GetProperty("ev").GetString()).ToList();
    }
}
