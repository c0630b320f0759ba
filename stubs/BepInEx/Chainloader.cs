// Stand-in for the BepInEx mod loader: the chainloader that finds and starts the plugins in BepInEx/plugins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;
using Logger = BepInEx.Logging.Logger;

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>Loaded plugins by GUID. A plugin's entry is added just before its component is created.</summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
        public static GameObject ManagerObject { get; private set; }

        static readonly Dictionary<string, Assembly> _loaded = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        static ManualLogSource _log;

        /// <summary>Stand-in driver: sets the paths under gameRoot, then loads every [BepInPlugin] class
        /// found in the dlls under BepInEx/plugins, dependencies first.</summary>
        public static void Start(string gameRoot)
        {
            if (_log != null) throw new InvalidOperationException("The chainloader has already started");
            Paths.SetGameRoot(gameRoot);
            Directory.CreateDirectory(Paths.ConfigPath);
            Directory.CreateDirectory(Paths.PluginPath);
            Logger.Listeners.Add(new ConsoleLogListener());
            _log = Logger.CreateLogSource("BepInEx");
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;

            var found = new Dictionary<string, PluginInfo>();
            foreach (var file in Directory.GetFiles(Paths.PluginPath, "*.dll", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                foreach (var info in Discover(file))
                {
                    // The first dll in ordinal path order keeps a GUID here, whereas BepInEx keeps
                    // the copy with the highest version and skips the older ones.
                    if (found.ContainsKey(info.Metadata.GUID)) _log.LogWarning("Skipping [" + info + "]: a plugin with GUID " + info.Metadata.GUID + " is already loaded");
                    else found[info.Metadata.GUID] = info;
                }
            _log.LogInfo(found.Count + " plugins to load");

            ManagerObject = new GameObject("BepInEx_Manager");
            UnityEngine.Object.DontDestroyOnLoad(ManagerObject);
            foreach (var info in SortByDependencies(found))
            {
                // Only the presence of a hard dependency is checked here. BepInEx also treats a
                // dependency as missing when its loaded version is below MinimumVersion, and it
                // honours BepInIncompatibility and BepInProcess, which this stub ignores.
                var missing = info.Dependencies
                    .Where(d => (d.Flags & BepInDependency.DependencyFlags.HardDependency) != 0 && !PluginInfos.ContainsKey(d.DependencyGUID))
                    .Select(d => d.DependencyGUID).ToList();
                if (missing.Count > 0) { _log.LogError("Could not load [" + info + "] because it has missing dependencies: " + string.Join(", ", missing)); continue; }
                _log.LogInfo("Loading [" + info + "]");
                PluginInfos[info.Metadata.GUID] = info;
                try
                {
                    info.Instance = (BaseUnityPlugin)ManagerObject.AddComponent(info.Type);
                    if (info.Instance == null) throw new InvalidOperationException("AddComponent returned null");
                }
                catch (Exception e)
                {
                    PluginInfos.Remove(info.Metadata.GUID);
                    _log.LogError("Error loading [" + info + "]: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
                }
            }
            _log.LogMessage("Chainloader startup complete");
        }

        // The [BepInPlugin] classes of one dll. Types that can't load (a missing optional mod) are passed over.
        static IEnumerable<PluginInfo> Discover(string file)
        {
            Type[] types;
            try
            {
                // Every dll is loaded just to find its plugin types. BepInEx reads the types with
                // Mono.Cecil and loads only the assemblies it starts.
                var asm = Load(file);
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            }
            catch (Exception e)
            {
                _log.LogWarning("Skipping " + Path.GetFileName(file) + ": " + e.Message);
                yield break;
            }
            foreach (var t in types)
            {
                BepInPlugin meta = null;
                BepInDependency[] deps = null;
                try
                {
                    if (t.IsClass && !t.IsAbstract && typeof(BaseUnityPlugin).IsAssignableFrom(t))
                    {
                        meta = (BepInPlugin)Attribute.GetCustomAttribute(t, typeof(BepInPlugin));
                        deps = (BepInDependency[])Attribute.GetCustomAttributes(t, typeof(BepInDependency));
                    }
                }
                catch (Exception e) { _log.LogWarning("Skipping type " + t.FullName + ": " + e.Message); }
                if (meta != null)
                    yield return new PluginInfo { Metadata = meta, Dependencies = deps, Location = Path.GetFullPath(file), Type = t };
            }
        }

        // By GUID, except that a plugin comes after every plugin it depends on.
        static List<PluginInfo> SortByDependencies(Dictionary<string, PluginInfo> found)
        {
            var order = new List<PluginInfo>();
            var seen = new HashSet<string>();
            void Visit(PluginInfo p)
            {
                if (!seen.Add(p.Metadata.GUID)) return;
                foreach (var d in p.Dependencies)
                    if (found.TryGetValue(d.DependencyGUID, out var dep)) Visit(dep);
                order.Add(p);
            }
            foreach (var guid in found.Keys.OrderBy(g => g, StringComparer.Ordinal)) Visit(found[guid]);
            return order;
        }

        // One copy of each assembly: one already loaded (by the host or earlier) is reused.
        static Assembly Load(string file)
        {
            var name = AssemblyName.GetAssemblyName(file).Name;
            lock (_loaded)
            {
                if (_loaded.TryGetValue(name, out var asm)) return asm;
                asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                      ?? Assembly.LoadFrom(file);
                return _loaded[name] = asm;
            }
        }

        // As BepInEx does: a reference the runtime can't find is looked up by file name under BepInEx/plugins.
        static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name).Name;
            var file = Directory.EnumerateFiles(Paths.PluginPath, name + ".dll", SearchOption.AllDirectories).FirstOrDefault();
            try { return file == null ? null : Load(file); }
            catch { return null; }
        }
    }
}
