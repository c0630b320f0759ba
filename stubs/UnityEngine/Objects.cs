// Stand-in for the Unity engine: objects, game objects, components, behaviours and their lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        static int s_nextId;
        internal static readonly List<Object> s_live = new List<Object>();
        internal readonly int m_id = ++s_nextId;
        internal bool m_destroyed, m_destroyQueued;
        internal string m_name = "";

        public Object() { s_live.Add(this); }

        public string name
        {
            get => this is Component c && (object)c.m_go != null ? c.m_go.m_name : m_name;
            set { if (this is Component c && (object)c.m_go != null) c.m_go.m_name = value ?? ""; else m_name = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_id;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        internal static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Inside a frame Destroy takes effect at the end of the current player-loop step, as in Unity
        // ("after the current update"); outside a frame it is immediate.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj) || obj.m_destroyQueued) return;
            if (t > 0f) { Lifecycle.s_timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
            if (!Engine.InFrame) { DestroyImmediate(obj); return; }
            obj.m_destroyQueued = true;
            Lifecycle.s_pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here. Unity refuses to destroy an asset unless this
        /// argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Lifecycle.DestroyGameObject(go);
            else if (obj is Transform tr) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead: " + tr.name);
            else if (obj is Component c) Lifecycle.DestroyComponent(c, true);
            else
            {
                if (obj is ScriptableObject so) { Lifecycle.Send(so, Msg.OnDisable); Lifecycle.Send(so, Msg.OnDestroy); }
                obj.Kill();
            }
        }
        internal void Kill() { m_destroyed = true; s_live.Remove(this); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // Unity accepts only root objects, or components on root objects, and logs a warning
            // otherwise. This stub gives no warning and moves the whole hierarchy under the
            // child's root to the DontDestroyOnLoad scene.
            go.transform.root.gameObject.m_scene = SceneManager.DontDestroyOnLoadHandle;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var list = new List<T>();
            foreach (var o in s_live)
            {
                if (!(o is T t) || o.m_destroyed) continue;
                var go = o as GameObject ?? (o as Component)?.m_go;
                if ((object)go != null && !go.activeInHierarchy) continue;
                list.Add(t);
            }
            if (sortMode == FindObjectsSortMode.InstanceID) list.Sort((a, b) => a.m_id.CompareTo(b.m_id));
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal int m_scene;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = SceneManager.SceneForNewObject();
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Lifecycle.Add(this, componentType);
        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_components) if (c is T t && !c.m_destroyed) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; l.AddRange(g.GetComponents<T>()); foreach (var ch in g.transform.m_children) Walk(ch.gameObject); }
            Walk(this);
            return l.ToArray();
        }

        public bool activeInHierarchy { get { var p = transform?.parent; return !m_destroyed && m_activeSelf && ((object)p == null || p.gameObject.activeInHierarchy); } }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject s_constructing;
        internal GameObject m_go;
        /// <summary>
        /// A component made with new rather than AddComponent gets no GameObject here and no
        /// warning. Unity warns when a MonoBehaviour is created with new.
        /// </summary>
        public Component() { m_go = s_constructing; }
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        // Native components react to their object becoming live or going away (e.g. play on awake).
        internal virtual void NativeAwake() { }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && !m_destroyed && m_go != null && m_go.activeInHierarchy)
                {
                    if (value) Lifecycle.Activate(mb); else Lifecycle.Deactivate(mb);
                }
            }
        }
        public bool isActiveAndEnabled => !m_destroyed && m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_live; // m_live: OnEnable has run and OnDisable has not

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_destroyed || !m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Send(so, Msg.Awake);
            Lifecycle.Send(so, Msg.OnEnable);
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 position
        {
            get => (object)m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }
        public Quaternion rotation
        {
            get => (object)m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }
        /// <summary>
        /// The enumerator walks a copy of the child list, so children added or reparented during
        /// the loop do not change what it yields. Unity's enumerator reads the live children by
        /// index.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        /// <summary>
        /// Nothing here stops a transform from being parented to itself or to one of its own
        /// descendants. Unity rejects such a parent with an error.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == m_parent) return;
            Vector3 wp = position; Quaternion wr = rotation;
            bool was = m_go.activeInHierarchy;
            int scene = root.gameObject.m_scene; // a detached child stays in its old root's scene
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if ((object)p != null) p.m_children.Add(this); else m_go.m_scene = scene;
            if (worldPositionStays) { position = wp; rotation = wr; }
            if (was != m_go.activeInHierarchy) Lifecycle.ActiveChanged(m_go, !was);
        }
        internal void Detach() { if ((object)m_parent != null) { m_parent.m_children.Remove(this); m_parent = null; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal int m_wait; // a Coroutines.W* value
        internal int m_frame;
        internal object m_waitOn;
        internal bool m_done;
        internal List<Coroutine> m_waiters;
    }
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
        internal void Complete()
        {
            m_done = true;
            Coroutines.Wake(this);
        }
    }

    internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit, Count }

    // Creation, activation and destruction of objects and the messages they get.
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> s_timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<Type, MethodInfo[]> s_msgs = new Dictionary<Type, MethodInfo[]>();
        static readonly string[] s_names = Enum.GetNames(typeof(Msg));

        // Unity finds a message by name on the most derived type declaring it, at any visibility.
        internal static MethodInfo Find(Type type, Msg m)
        {
            if (!s_msgs.TryGetValue(type, out var arr))
            {
                arr = new MethodInfo[(int)Msg.Count];
                for (int i = 0; i < arr.Length; i++)
                    for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    {
                        var mi = t.GetMethod(s_names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        if (mi != null) { arr[i] = mi; break; }
                    }
                s_msgs[type] = arr;
            }
            return arr[(int)m];
        }
        internal static bool Has(Object o, Msg m) => Find(o.GetType(), m) != null;

        internal static object Send(Object o, Msg m)
        {
            var mi = Find(o.GetType(), m);
            if (mi == null) return null;
            try { return mi.Invoke(o, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static Component Add(GameObject go, Type type)
        {
            if (go.m_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent asking for invalid type " + type); return null; }
            var prev = Component.s_constructing;
            Component.s_constructing = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.s_constructing = prev; }
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (go.activeInHierarchy) Activate(mb);
            }
            else if (go.activeInHierarchy) c.NativeAwake();
            return c;
        }

        // Awake once, then OnEnable if enabled, and Start is queued until it has run.
        internal static void Activate(MonoBehaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, Msg.Awake);
                if (b.m_destroyed || !b.m_go.activeInHierarchy) return;
            }
            if (!b.m_enabled || b.m_live) return;
            b.m_live = true;
            Send(b, Msg.OnEnable);
            if (!b.m_started && !s_pendingStart.Contains(b)) s_pendingStart.Add(b);
        }
        internal static void Deactivate(MonoBehaviour b)
        {
            if (!b.m_live) return;
            b.m_live = false;
            Send(b, Msg.OnDisable);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (c is MonoBehaviour mb)
                {
                    if (nowActive) Activate(mb);
                    else { Deactivate(mb); Coroutines.StopAll(mb); }
                }
                else if (nowActive) c.NativeAwake();
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.m_go.m_activeSelf) ActiveChanged(ch.m_go, nowActive);
        }

        internal static void RunPendingStarts()
        {
            if (s_pendingStart.Count == 0) return;
            var list = s_pendingStart.ToArray();
            s_pendingStart.Clear();
            foreach (var b in list)
            {
                if (b.m_destroyed || b.m_started) continue;
                if (!b.m_live) continue; // queued again by the next OnEnable
                b.m_started = true;
                if (Send(b, Msg.Start) is IEnumerator e && !b.m_destroyed && b.m_go.activeInHierarchy) b.StartCoroutine(e);
            }
        }

        internal static void DestroyComponent(Component c, bool removeFromObject)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                Coroutines.StopAll(mb);
                if (mb.m_awoken) Send(mb, Msg.OnDestroy);
                s_behaviours.Remove(mb);
                s_pendingStart.Remove(mb);
            }
            if (removeFromObject && (object)c.m_go != null) c.m_go.m_components.Remove(c);
            c.Kill();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            if (go.activeInHierarchy)
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) Deactivate(b);
            foreach (var ch in go.transform.m_children.ToArray()) DestroyGameObject(ch.m_go);
            foreach (var c in go.m_components.ToArray()) DestroyComponent(c, false);
            go.transform.Detach();
            go.m_components.Clear();
            go.Kill();
        }

        // Runs at the end of each player-loop step.
        internal static void FlushDestroys()
        {
            if (s_timedDestroy.Count > 0)
                for (int i = s_timedDestroy.Count - 1; i >= 0; i--)
                    if (s_timedDestroy[i].Key <= Time.time) { var o = s_timedDestroy[i].Value; s_timedDestroy.RemoveAt(i); Object.Destroy(o); }
            while (s_pendingDestroy.Count > 0)
            {
                var list = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (var o in list) Object.DestroyImmediate(o);
            }
        }

        // Calls a frame message on every behaviour that is enabled, active and started, in creation order.
        internal static void Broadcast(Msg m)
        {
            var list = s_behaviours.ToArray();
            foreach (var b in list)
                if (b.m_live && b.m_started && !b.m_destroyed && Find(b.GetType(), m) != null) Send(b, m);
        }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
}
