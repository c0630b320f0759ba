using BepInEx;
using BepInEx.Logging;
using UnityEngine;

namespace PerfWatcher
{
    /// <summary>
    /// The start: BepInEx creates this once. It binds the settings, sets up the keys and puts the
    /// Runner on an object that survives scene loads.
    /// </summary>
    [BepInPlugin(Guid, Name, Version)]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "talvotor.perfwatcher";
        public const string Name = "PerfWatcher";
        public const string Version = "1.5.1";

        internal static ManualLogSource Log;
        internal static Plugin Instance;

        void Awake()
        {
            Instance = this;
            Log = Logger;
            Cfg.Bind(Config);
            DayInfo.ExtraCfg.Bind(Config);
            Keys.Init();
            // Writes the editable description tables next to the plug-in on first run.
            DayInfo.DayTables.EnsureLoaded();

            var go = new GameObject("PerfWatcher");
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideAndDontSave;
            go.AddComponent<Runner>();
            Log.LogInfo(Name + " " + Version + " loaded. Press " + Keys.Describe() + " to start monitoring.");
        }
    }
}
