// Stand-in for the Unity engine: scenes. Loads and unloads are queued and carried out in the next
// EarlyUpdate.UpdatePreloading step; objects created while a scene is loading (by a content builder registered
// with Engine.RegisterScene, or by sceneLoaded handlers) belong to it and are destroyed when it unloads.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.Data D => SceneManager.Get(m_Handle);
        public string name => D?.Name;
        public bool IsValid() => D != null && D.Loaded;
        /// <summary>
        /// For a scene that has been unloaded this returns an empty array, unlike Unity, which
        /// throws because the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var o in Object.s_live)
                if (o is GameObject g && !g.m_destroyed && (object)g.transform.parent == null && g.m_scene == m_Handle) l.Add(g);
            return l.ToArray();
        }
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static class SceneManager
    {
        internal sealed class Data { public int Handle; public string Name; public bool Loaded; }
        internal const int DontDestroyOnLoadHandle = 1;
        static readonly List<Data> s_scenes = new List<Data>(); // loaded, without the DontDestroyOnLoad scene
        static readonly Dictionary<int, Data> s_all = new Dictionary<int, Data>(); // names stay readable after unload
        static readonly Data s_ddol = new Data { Handle = DontDestroyOnLoadHandle, Name = "DontDestroyOnLoad", Loaded = true };
        static readonly List<KeyValuePair<AsyncOperation, Action>> s_queue = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static readonly Dictionary<string, Action<Scene>> s_builders = new Dictionary<string, Action<Scene>>();
        static int s_next = 2, s_active, s_loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager() { s_active = Create("Main").Handle; }

        static Data Create(string name)
        {
            var d = new Data { Handle = s_next++, Name = name, Loaded = true };
            s_scenes.Add(d); s_all[d.Handle] = d;
            return d;
        }
        internal static Data Get(int h)
        {
            if (h == DontDestroyOnLoadHandle) return s_ddol;
            return s_all.TryGetValue(h, out var d) ? d : null;
        }
        internal static int SceneForNewObject() => s_loading != 0 ? s_loading : s_active;

        public static Scene GetActiveScene() => new Scene(s_active);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        /// <summary>
        /// Any name loads in this stub and creates an empty scene, filled only by a builder
        /// registered for that name, unlike Unity, which logs an error for a scene missing from the
        /// build and loads nothing.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Enqueue(() => Load(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = Get(scene.m_Handle);
            if (d == null || d == s_ddol || !d.Loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (s_scenes.Count <= 1) { Debug.LogError("Unloading the last loaded scene " + d.Name + " is not supported."); return null; }
            return Enqueue(() => Unload(d));
        }

        static AsyncOperation Enqueue(Action work)
        {
            var op = new AsyncOperation();
            s_queue.Add(new KeyValuePair<AsyncOperation, Action>(op, work));
            return op;
        }

        // EarlyUpdate.UpdatePreloading: carries out the queued loads and unloads in order.
        internal static void UpdatePreloading()
        {
            while (s_queue.Count > 0)
            {
                var kv = s_queue[0];
                s_queue.RemoveAt(0);
                try { kv.Value(); } catch (Exception e) { Debug.LogException(e); }
                kv.Key.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in s_scenes.ToArray()) Unload(old, true);
            var d = Create(name);
            var scene = new Scene(d.Handle);
            s_loading = d.Handle;
            try
            {
                if (s_builders.TryGetValue(name, out var build)) Raise(() => build(scene));
                if (mode == LoadSceneMode.Single)
                    s_active = d.Handle;
                Raise(() => sceneLoaded?.Invoke(scene, mode));
            }
            finally { s_loading = 0; }
        }

        static void Unload(Data d, bool force = false)
        {
            if (!d.Loaded || (!force && !s_scenes.Contains(d))) return;
            foreach (var g in new Scene(d.Handle).GetRootGameObjects()) Object.DestroyImmediate(g);
            d.Loaded = false;
            s_scenes.Remove(d);
            if (s_active == d.Handle) s_active = s_scenes.Count > 0 ? s_scenes[0].Handle : 0;
            var scene = new Scene(d.Handle);
            Raise(() => sceneUnloaded?.Invoke(scene));
        }

        static void Raise(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }
}
