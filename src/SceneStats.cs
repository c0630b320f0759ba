/*
 * Counts what the level currently holds: live enemies by type, spawned network objects, grabbables
 * and scrap, rigidbodies, lights, playing audio and particles, and cameras. Step samples at most
 * one category per call, while SampleAll samples all eight. A value of -1 means never sampled or
 * unavailable. WriteChanged emits an "sc" object holding only the values that changed since the
 * previous write, and it remembers what it wrote. Reset makes every category due at once, and
 * ClearPrev makes the next write include every value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BepInEx;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

namespace PerfWatcher;

// Cheap counts of what is in the level, sampled round-robin.
internal sealed class SceneStats
{
    /// <summary>
    /// Last sample time per category. Reset sets them far in the past so each one is due on the
    /// first call.
    /// </summary>
    readonly double[] _last = new double[Categories];
    public const int Categories = 8;
    /// <summary>
    /// Category from which the next Step starts scanning.
    /// </summary>
    int _next;

    /// <summary>
    /// -1 means not yet sampled, or that RoundManager was missing.
    /// </summary>
    public int EnemiesAlive = -1;
    // "Bracken 10, Thumper 3".
    public string EnemyTypes = "";
    public int NetObjects = -1;
    public int Grabbables = -1;
    public int Scrap = -1;
    public int Bodies = -1;
    public int BodiesAwake = -1;
    public int Lights = -1;
    public int ShadowLights = -1;
    public int AudioPlaying = -1;
    public int Particles = -1;
    public int Cameras = -1;
    readonly Dictionary<string, int> _enemyCount = new Dictionary<string, int>();
    readonly StringBuilder _sb = new StringBuilder(128);
    bool _hasPrev;

    public void Reset() { for (int i = 0; i < Categories; i++) _last[i] = -1e9; }

    /// <summary>
    /// Starting at _next, this samples the first category not sampled within 2 s and moves _next
    /// past it. For example, with _next = 3, category 3 sampled at 1.0 and now = 2.5, category 3 is
    /// skipped, category 4 is sampled and _next becomes 5.
    /// </summary>
    public void Step(double now, bool wanted)
    {
        if (!wanted) return;
        // One category per call, each at most once per 2 s, so the FindObjects calls never land on one frame.
        for (int i = 0; i < Categories; i++)
        {
            int c = (_next + i) % Categories;
            if (now - _last[c] < 2.0) continue;
            _last[c] = now;
            _next = (c + 1) % Categories;
            Sample(c);
            return;
        }
    }

    public void SampleAll() { for (int c = 0; c < Categories; c++) Sample(c); }

    void Sample(int c)
    {
        // Any failure is ignored, and the category keeps its previous value.
        try
        {
            switch (c)
            {
                case 0:
                {
                    RoundManager rm = RoundManager.Instance;
                    _enemyCount.Clear();
                    int n = 0;
                    if (rm != null && rm.SpawnedEnemies != null)
                        foreach (EnemyAI e in rm.SpawnedEnemies)
                        {
                            // Null and dead enemies are skipped. An enemy with no type is counted
                            // under "?".
                            if (e == null || e.isEnemyDead) continue;
                            n++;
                            string nm = e.enemyType != null ? e.enemyType.enemyName : "?";
                            _enemyCount.TryGetValue(nm, out int k);
                            _enemyCount[nm] = k + 1;
                        }
                    EnemiesAlive = rm != null ? n : -1;
                    _sb.Length = 0;
                    foreach (KeyValuePair<string, int> kv in _enemyCount)
                    {
                        if (_sb.Length > 0) _sb.Append(", ");
                        _sb.Append(kv.Key).Append(' ').Append(kv.Value);
                    }
                    EnemyTypes = _sb.ToString();
                    break;
                }
                case 1:
                {
                    var mgr = NetworkManager.Singleton;
                    // -1 unless a NetworkManager is listening and has a spawn manager.
                    NetObjects = mgr != null && mgr.IsListening && mgr.SpawnManager != null ? mgr.SpawnManager.SpawnedObjectsList.Count : -1;
                    break;
                }
                case 2:
                {
                    GrabbableObject[] gr = UnityEngine.Object.FindObjectsByType<GrabbableObject>(FindObjectsSortMode.None);
                    int scrap = 0;
                    foreach (GrabbableObject g in gr) if (g != null && g.itemProperties != null && g.itemProperties.isScrap) scrap++;
                    Grabbables = gr.Length; Scrap = scrap;
                    break;
                }
                case 3:
                {
                    Rigidbody[] rbs = UnityEngine.Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None);
                    int awake = 0;
                    // Awake counts only non-kinematic bodies that are not sleeping.
                    foreach (Rigidbody r in rbs) if (r != null && !r.isKinematic && !r.IsSleeping()) awake++;
                    Bodies = rbs.Length; BodiesAwake = awake;
                    break;
                }
                case 4:
                {
                    Light[] lights = UnityEngine.Object.FindObjectsByType<Light>(FindObjectsSortMode.None);
                    int on = 0, sh = 0;
                    // Only active lights with positive intensity are counted. Shadowed lights are
                    // a subset of those.
                    foreach (Light l in lights) if (l != null && l.isActiveAndEnabled && l.intensity > 0) { on++; if (l.shadows != LightShadows.None) sh++; }
                    Lights = on; ShadowLights = sh;
                    break;
                }
                case 5:
                {
                    AudioSource[] au = UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None);
                    int p = 0; foreach (AudioSource a in au) if (a != null && a.isPlaying) p++;
                    AudioPlaying = p;
                    break;
                }
                case 6:
                {
                    ParticleSystem[] ps = UnityEngine.Object.FindObjectsByType<ParticleSystem>(FindObjectsSortMode.None);
                    int p = 0; foreach (ParticleSystem x in ps) if (x != null && x.isPlaying) p++;
                    Particles = p;
                    break;
                }
                case 7:
                    Cameras = Camera.allCamerasCount;
                    break;
            }
        }
        catch { }
    }

    public void WriteChanged(Json j, bool all)
    {
        int[] v = { EnemiesAlive, NetObjects, Grabbables, Scrap, Bodies, BodiesAwake, Lights, ShadowLights, AudioPlaying, Particles, Cameras, 0 };
        string[] k = { "en", "no", "gr", "scr", "rb", "rbA", "li", "liS", "au", "ps", "cam", "" };
        j.Obj("sc");
        for (int i = 0; i < 11; i++)
        {
            // Negative values are never written, but they are still stored in _prev below.
            if (v[i] < 0) continue;
            if (all || !_hasPrev || _prev[i] != v[i]) j.I(k[i], v[i]);
        }
        // The type breakdown is written only when the live enemy count changed or all values were
        // requested, and never when it is empty.
        if (all || !_hasPrev || _prev[0] != v[0]) { if (!string.IsNullOrEmpty(EnemyTypes)) j.S("enT", EnemyTypes); }
        j.EndObj();
        // The baseline updates on every write, including full snapshots, so later summaries
        // compare against the last write of either kind.
        Array.Copy(v, _prev, 12);
        _hasPrev = true;
    }

    public void ClearPrev() => _hasPrev = false;

    readonly int[] _prev = new int[12];
}
