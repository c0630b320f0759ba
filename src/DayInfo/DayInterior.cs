/*
 * Reports the odds of each interior for a level, using level- and dungeon-manager types reached by
 * reflection. ValidList asks for a level's valid dungeon flows and merges them into IntEntry rows
 * with summed rarity. BeforeGenerate, run just before floor generation, stores that list for the
 * landed moon. Build then serves either that stored list (on the moon) or a cache refreshed when
 * the planet or weather changes or after 3 s. Once the dungeon has finished generating, Build also
 * reports the picked interior, its share of total rarity and the size multiplier, which SizeWords
 * turns into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PerfWatcher.DayInfo
{
    internal static class DayInterior
    {
        private static bool _init;
        private static bool _ok;
        /// <summary>
        /// _capLevel, _capList and _capTotal hold the list stored at floor generation. The _cache
        /// fields hold the last off-moon or other-level query.
        /// </summary>
        private static MethodInfo _getExt, _getValidFlows;
        private static PropertyInfo _curFlow, _flows;
        private static Type _edf;
        private static string _capLevel;
        private static List<IntEntry> _capList;
        private static int _capTotal;
        private static string _cacheKey;
        private static float _cacheAt;
        private static List<IntEntry> _cacheList;
        private static int _cacheTotal;
        private static bool _cacheNotInLll;

        internal static bool Available { get { Init(); return _ok; } }

        /// <summary>
        /// Init runs at most once per process. _ok needs only the extended-level getter and the
        /// valid-flows method. _curFlow and _flows may be null and are used only by PickedName.
        /// </summary>
        private static void Init()
        {
            if (_init) return;
            _init = true;
            try
            {
                Type lm = Refl.T("LethalLevelLoader.LevelManager");
                Type dm = Refl.T("LethalLevelLoader.DungeonManager");
                _edf = Refl.T("LethalLevelLoader.ExtendedDungeonFlow");
                _getExt = Refl.M(lm, "GetExtendedLevel", typeof(SelectableLevel));
                _getValidFlows = dm == null ? null : dm.GetMethod("GetValidExtendedDungeonFlows", Refl.All);
                _curFlow = Refl.P(dm, "CurrentExtendedDungeonFlow");
                _flows = Refl.P(Refl.T("LethalLevelLoader.PatchedContent"), "ExtendedDungeonFlows");
                _ok = _getExt != null && _getValidFlows != null;
            }
            catch (Exception e) { Plugin.Log.LogWarning("Day Info: interior odds unavailable: " + e.Message); _ok = false; }
        }

        /// <summary>
        /// Returns null when the getter is missing, the level is null or the invoke throws.
        /// </summary>
        internal static object ExtendedLevel(SelectableLevel level)
        {
            Init();
            if (_getExt == null || level == null) return null;
            try { return _getExt.Invoke(null, new object[] { level }); } catch { return null; }
        }

        /// <summary>
        /// Flows with an empty name or a rarity of 0 or less are skipped, and flows sharing a name
        /// are merged. Example: two "Facility" flows with rarity 100 and 50 give one entry of 150,
        /// with total 150. notInLll is true only when the level has no extended counterpart, and a
        /// non-enumerable result returns null with notInLll still false.
        /// </summary>
        private static List<IntEntry> ValidList(SelectableLevel level, out int total, out bool notInLll)
        {
            total = 0; notInLll = false;
            object ext = ExtendedLevel(level);
            if (ext == null) { notInLll = true; return null; }
            if (!(_getValidFlows.Invoke(null, new object[] { ext, false }) is IEnumerable wrs)) return null;
            List<IntEntry> list = new List<IntEntry>();
            foreach (object wr in wrs)
            {
                object edf = Refl.Get(wr, "extendedDungeonFlow");
                int rarity = Refl.Int(wr, "rarity", 0);
                string name = Refl.Str(edf, "DungeonName");
                if (string.IsNullOrEmpty(name) || rarity <= 0) continue;
                IntEntry e = list.Find(x => x.Name == name);
                if (e != null) e.Rarity += rarity; else list.Add(new IntEntry { Name = name, Rarity = rarity });
                total += rarity;
            }
            list.Sort((a, b) => b.Rarity.CompareTo(a.Rarity));
            return list;
        }

        /// <summary>
        /// Records the landed planet and its weather for DayWeather before the _ok check, so those
        /// are set even without interior odds. Exceptions are swallowed so none reach the patched
        /// GenerateNewFloor.
        /// </summary>
        internal static void BeforeGenerate()
        {
            try
            {
                StartOfRound sor = StartOfRound.Instance;
                SelectableLevel lvl = sor != null ? sor.currentLevel : null;
                if (lvl == null) return;
                DayWeather.LandedPlanet = lvl.PlanetName;
                DayWeather.LandedType = (int)lvl.currentWeather;
                Init();
                if (!_ok) return;
                _capList = ValidList(lvl, out _capTotal, out bool _);
                _capLevel = lvl.PlanetName;
            }
            catch { }
        }

        internal static IntView Build(SelectableLevel level, bool onMoon)
        {
            Init();
            IntView v = new IntView();
            if (!_ok || level == null) return v;
            v.Available = true;
            try
            {
                // The stored list is used only on the moon and only if it was stored for the same
                // planet name.
                if (onMoon && _capLevel == level.PlanetName && _capList != null)
                {
                    v.List = _capList; v.Total = _capTotal;
                }
                else
                {
                    // The key joins planet name and weather number. Example: the same key read 2 s
                    // after the last query reuses the cache, while 3.5 s later or with a new
                    // weather it is recomputed. A null result is cached as well.
                    string key = level.PlanetName + "|" + ((int)level.currentWeather);
                    if (key != _cacheKey || Time.realtimeSinceStartup - _cacheAt > 3f)
                    {
                        _cacheKey = key; _cacheAt = Time.realtimeSinceStartup;
                        _cacheList = ValidList(level, out _cacheTotal, out _cacheNotInLll);
                    }
                    v.List = _cacheList; v.Total = _cacheTotal; v.NotInLll = _cacheNotInLll;
                }
                // Off the moon there is no picked interior, chance or size.
                if (!onMoon) return v;
                RoundManager rm = RoundManager.Instance;
                if (rm == null || !rm.dungeonCompletedGenerating) return v;
                v.Generated = true;
                v.Picked = PickedName(rm);
                // Example: picked rarity 150 of total 300 gives 0.5. PickedChance stays -1 when
                // the picked name is not in the list.
                if (v.Picked != null && v.List != null && v.Total > 0)
                {
                    IntEntry pe = v.List.Find(x => x.Name == v.Picked);
                    if (pe != null) v.PickedChance = (double)pe.Rarity / v.Total;
                }
                try { if (rm.dungeonGenerator != null) v.Size = rm.dungeonGenerator.Generator.LengthMultiplier; } catch { }
            }
            catch { }
            return v;
        }

        /// <summary>
        /// Prefers the current extended flow when its DungeonFlow is the generator's own, by
        /// reference, or when the generator flow is unknown. Otherwise it scans all registered
        /// flows for that DungeonFlow, then falls back to the flow asset's name, and returns null
        /// when nothing is known.
        /// </summary>
        private static string PickedName(RoundManager rm)
        {
            DunGen.Graph.DungeonFlow gen = null;
            try { gen = rm.dungeonGenerator != null ? rm.dungeonGenerator.Generator.DungeonFlow : null; } catch { }
            try
            {
                object cur = _curFlow == null ? null : _curFlow.GetValue(null, null);
                if (cur != null && (gen == null || Refl.Get(cur, "DungeonFlow") == (object)gen))
                    return Refl.Str(cur, "DungeonName");
                if (_flows != null && (_flows.GetValue(null, null) is IEnumerable all) && gen != null)
                    foreach (object edf in all)
                        if (Refl.Get(edf, "DungeonFlow") == (object)gen) return Refl.Str(edf, "DungeonName");
            }
            catch { }
            if (gen != null) return gen.name;
            return null;
        }

        /// <summary>
        /// Uses the detailed description unless DayFallback reports it missing or it throws.
        /// Otherwise it applies fixed bands: 1.25 gives "Small (1.25x)" and 2 gives "Normal
        /// (2.0x)".
        /// </summary>
        internal static string SizeWords(float s)
        {
            if (!DayFallback.SizeMissing())
            {
                string described;
                try { described = SizeWordsReal(s); }
                catch (Exception e) { DayFallback.NoteSizeError(e); described = null; }
                if (described != null) return described;
            }
            string word = s < 1.3f ? "Small" : s < 2.3f ? "Normal" : s < 3f ? "Large" : "Huge";
            return word + " (" + s.ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture) + "x)";
        }

        /// <summary>
        /// Kept out of line so the SizeScaling reference is resolved only when this method is
        /// compiled, which happens at the call inside SizeWords' try, where a failure can be
        /// caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string SizeWordsReal(float s) { return SizeScaling.RealSize.Describe(s); }
    }
}
