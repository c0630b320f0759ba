// Stand-in for the BepInEx mod loader: paths, the plugin attributes, PluginInfo and BaseUnityPlugin.
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public static class Paths
    {
        /// <summary>GameRoot/BepInEx.</summary>
        public static string BepInExRootPath { get; private set; }
        /// <summary>BepInEx/config.</summary>
        public static string ConfigPath { get; private set; }
        /// <summary>BepInEx/plugins.</summary>
        public static string PluginPath { get; private set; }

        internal static void SetGameRoot(string gameRoot)
        {
            BepInExRootPath = Path.Combine(Path.GetFullPath(gameRoot), "BepInEx");
            ConfigPath = Path.Combine(BepInExRootPath, "config");
            PluginPath = Path.Combine(BepInExRootPath, "plugins");
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = ParseVersion(Version);
        }

        // "1.2.3" or "1.2.3-beta": the leading dotted numbers; anything unreadable is 0.0.
        static Version ParseVersion(string s)
        {
            int n = 0;
            while (s != null && n < s.Length && (char.IsDigit(s[n]) || s[n] == '.')) n++;
            return System.Version.TryParse(s?.Substring(0, n).Trim('.'), out var v) ? v : new Version(0, 0);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        /// <summary>
        /// Only HardDependency is defined here; BepInEx also has SoftDependency, for a plugin that
        /// loads even when the dependency is absent.
        /// </summary>
        [Flags]
        public enum DependencyFlags { HardDependency = 1 }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public IEnumerable<BepInDependency> Dependencies { get; internal set; } = new BepInDependency[0];
        public BaseUnityPlugin Instance { get; internal set; }
        /// <summary>Full path of the plugin's dll.</summary>
        public string Location { get; internal set; }
        internal Type Type;

        public override string ToString() => Metadata.Name + " " + Metadata.Version;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
        public PluginInfo Info { get; }

        protected BaseUnityPlugin()
        {
            var meta = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))
                ?? throw new InvalidOperationException(GetType() + " has no BepInPlugin attribute");
            if (!Chainloader.PluginInfos.TryGetValue(meta.GUID, out var info))
                info = new PluginInfo { Metadata = meta, Location = GetType().Assembly.Location, Type = GetType() };
            info.Instance = this;
            Info = info;
            Logger = BepInEx.Logging.Logger.CreateLogSource(meta.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath ?? "BepInEx/config", meta.GUID + ".cfg"), false, meta);
        }
    }
}
