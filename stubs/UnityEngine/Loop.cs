// Stand-in for the Unity engine: the player loop (UnityEngine.LowLevel, UnityEngine.PlayerLoop), coroutine
// stepping (UnityEngine.SetupCoroutine) and the frame driver the host program calls (UnityEngine.StandIn.Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using L = UnityEngine.PlayerLoop;

namespace UnityEngine.LowLevel
{
    /// <summary>
    /// Unity's PlayerLoopSystem also has native updateFunction and loopConditionFunction pointers.
    /// Here a native step is found by its type alone, so a system does engine work only while its
    /// type is one that BuildDefaultLoop registered.
    /// </summary>
    public struct PlayerLoopSystem
    {
        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
        public delegate void UpdateFunction();
        public override string ToString() => type?.Name;
    }

    public static class PlayerLoop
    {
        static PlayerLoopSystem s_current = GetDefaultPlayerLoop();
        public static PlayerLoopSystem GetCurrentPlayerLoop() => Copy(s_current);
        /// <summary>
        /// The loop built here has far fewer steps than Unity's default player loop. Each call
        /// rebuilds it and registers the work of every step again by type.
        /// </summary>
        public static PlayerLoopSystem GetDefaultPlayerLoop() => Engine.BuildDefaultLoop();
        public static void SetPlayerLoop(PlayerLoopSystem loop) { s_current = Copy(loop); }
        static PlayerLoopSystem Copy(PlayerLoopSystem s)
        {
            if (s.subSystemList != null)
            {
                var a = new PlayerLoopSystem[s.subSystemList.Length];
                for (int i = 0; i < a.Length; i++) a[i] = Copy(s.subSystemList[i]);
                s.subSystemList = a;
            }
            return s;
        }
    }
}

// The stages and steps of the default player loop. What each step does in the stand-in:
//   TimeUpdate.WaitForLastPresentationAndUpdateTime   frame pacing wait (sleep to the host's frame length), then Time update
//   Initialization.UpdateCameraMotionVectors          cameras keep last frame's position for motion vectors
//   Initialization.DirectorSampleTime                 nothing (the stand-in has no animators)
//   Initialization.AsyncUploadTimeSlicedUpdate        texture uploads queued by Texture2D.Apply are copied
//   EarlyUpdate.UpdatePreloading                      queued scene loads/unloads run; AsyncOperations complete
//   EarlyUpdate.UpdateMainGameViewRect                cameras take the screen's aspect ratio
//   EarlyUpdate.ClearIntermediateRenderers            the frame's render lists are cleared
//   EarlyUpdate.ScriptRunDelayedStartupFrame          Start of behaviours enabled since the last frame
//   FixedUpdate.ScriptRunBehaviourFixedUpdate         FixedUpdate of behaviours       (the stage runs once per due 50 Hz step)
//   FixedUpdate.PhysicsFixedUpdate                    rigidbodies: gravity, ground contact, sleeping
//   FixedUpdate.ScriptRunDelayedFixedFrameRate        nothing (no coroutine waits on a fixed step)
//   PreUpdate.PhysicsUpdate                           rigidbody render positions are interpolated to the frame time
//   PreUpdate.NewInputUpdate                          Input System update: this frame's key state
//   Update.ScriptRunBehaviourUpdate                   Update of behaviours
//   Update.ScriptRunDelayedDynamicFrameRate           coroutines waiting on null
//   PreLateUpdate.DirectorUpdateAnimationBegin        nothing (the stand-in has no animators)
//   PreLateUpdate.ParticleSystemBeginUpdateAll        particle systems emit and age particles
//   PreLateUpdate.ScriptRunBehaviourLateUpdate        LateUpdate of behaviours
//   PostLateUpdate.UpdateAllRenderers                 live renderers, lights and particle systems are gathered
//   PostLateUpdate.PlayerUpdateCanvases               canvases count their UI elements
//   PostLateUpdate.UpdateAudio                        playing audio sources advance; clips end or loop
//   PostLateUpdate.PlayerEmitCanvasGeometry           canvases draw their elements
//   PostLateUpdate.FinishFrameRendering               cameras draw: shadow, base and per-light passes; then OnGUI (Layout, Repaint)
//   PostLateUpdate.PlayerSendFrameComplete            coroutines waiting on WaitForEndOfFrame
namespace UnityEngine.PlayerLoop
{
    public struct TimeUpdate { public struct WaitForLastPresentationAndUpdateTime { } }
    public struct Initialization { public struct UpdateCameraMotionVectors { } public struct DirectorSampleTime { } public struct AsyncUploadTimeSlicedUpdate { } }
    public struct EarlyUpdate { public struct UpdatePreloading { } public struct UpdateMainGameViewRect { } public struct ClearIntermediateRenderers { } public struct ScriptRunDelayedStartupFrame { } }
    public struct FixedUpdate { public struct ScriptRunBehaviourFixedUpdate { } public struct PhysicsFixedUpdate { } public struct ScriptRunDelayedFixedFrameRate { } }
    public struct PreUpdate { public struct PhysicsUpdate { } public struct NewInputUpdate { } }
    public struct Update { public struct ScriptRunBehaviourUpdate { } public struct ScriptRunDelayedDynamicFrameRate { } }
    public struct PreLateUpdate { public struct DirectorUpdateAnimationBegin { } public struct ParticleSystemBeginUpdateAll { } public struct ScriptRunBehaviourLateUpdate { } }
    public struct PostLateUpdate
    {
        public struct UpdateAllRenderers { } public struct PlayerUpdateCanvases { } public struct UpdateAudio { } public struct PlayerEmitCanvasGeometry { }
        public struct FinishFrameRendering { } public struct PlayerSendFrameComplete { }
    }
}

namespace UnityEngine
{
    // Every coroutine step goes through InvokeMoveNext, as in Unity (code may hook it by name).
    internal class SetupCoroutine
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void InvokeMoveNext(IEnumerator enumerator, IntPtr returnValueAddress)
        {
            if (returnValueAddress == IntPtr.Zero) throw new ArgumentException("Return value address cannot be 0.", nameof(returnValueAddress));
            *(bool*)(void*)returnValueAddress = enumerator.MoveNext();
        }
    }

    internal static class Coroutines
    {
        internal const int WFrame = 1, WEndOfFrame = 3, WChild = 5, WAsync = 6;
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
        {
            var c = new Coroutine { m_routine = e, m_owner = owner };
            s_all.Add(c);
            Step(c);
            return c;
        }

        static unsafe void Step(Coroutine c)
        {
            if (c.m_done) return;
            c.m_wait = 0;
            bool more = false;
            try { SetupCoroutine.InvokeMoveNext(c.m_routine, (IntPtr)(&more)); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.m_done) { Finish(c); return; }
            c.m_frame = Time.frameCount;
            switch (c.m_routine.Current)
            {
                case WaitForEndOfFrame _: c.m_wait = WEndOfFrame; break;
                case AsyncOperation op: c.m_wait = op.isDone ? WFrame : WAsync; c.m_waitOn = op; break;
                case Coroutine child: WaitOn(c, child); break;
                case IEnumerator nested: WaitOn(c, c.m_owner.m_destroyed ? null : Start(c.m_owner, nested)); break;
                // Any yielded value that matches no case above resumes after one frame here. Unity
                // would instead wait out a WaitForSeconds time, or wait for the next fixed step on
                // a WaitForFixedUpdate.
                default: c.m_wait = WFrame; break;
            }
        }

        static void WaitOn(Coroutine c, Coroutine child)
        {
            if (child == null || child.m_done) { c.m_wait = WFrame; return; }
            c.m_wait = WChild;
            (child.m_waiters ??= new List<Coroutine>()).Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_all.Remove(c);
            if (c.m_waiters != null) foreach (var w in c.m_waiters) if (!w.m_done && w.m_wait == WChild) Step(w);
        }

        // Steps the coroutines whose wait of this kind is over.
        internal static void Resume(int kind)
        {
            if (s_all.Count == 0) return;
            foreach (var c in s_all.ToArray())
            {
                if (c.m_done) continue;
                bool due = kind == WFrame
                    ? c.m_wait == WFrame && c.m_frame < Time.frameCount
                    : c.m_wait == kind;
                if (due) Step(c);
            }
        }
        internal static void Wake(AsyncOperation op)
        {
            foreach (var c in s_all.ToArray()) if (!c.m_done && c.m_wait == WAsync && c.m_waitOn == op) Step(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            var mine = s_all.FindAll(c => c.m_owner == (object)owner);
            foreach (var c in mine) c.m_done = true;
            foreach (var c in mine) Finish(c);
        }
    }
}

namespace UnityEngine.StandIn
{
    public struct GuiLabel
    {
        public Rect Rect;
        public string Text;
        public override string ToString() => $"[{Rect.x:0},{Rect.y:0} {Rect.width:0}x{Rect.height:0}] {Text}";
    }

    /// <summary>The host's driver: runs frames, quits, presses keys, reads the labels of the last repaint.</summary>
    public static class Engine
    {
        static readonly List<GuiLabel> s_labels = new List<GuiLabel>();
        static readonly Dictionary<Type, Action> s_native = new Dictionary<Type, Action>();
        static readonly List<Renderer> s_renderers = new List<Renderer>();
        static readonly List<Light> s_lights = new List<Light>();
        static readonly List<ParticleSystem> s_particles = new List<ParticleSystem>();
        static double s_targetMs = 16.7, s_lastStart = -1;
        static bool s_quit;

        public static bool InFrame { get; private set; }
        public static int FixedStepsLastFrame { get; private set; }
        public static IReadOnlyList<GuiLabel> LastRepaintLabels => s_labels;

        /// <summary>Content of a scene: runs while that scene loads; the objects it creates belong to the scene.</summary>
        public static void RegisterScene(string name, Action<SceneManagement.Scene> build) => SceneManagement.SceneManager.s_builders[name] = build;

        public static void PressNextFrame(Key key, bool shift, bool ctrl, bool alt)
        {
            if (key != Key.None) Keyboard.s_pending.Add(key);
            if (shift) Keyboard.s_pending.Add(Key.LeftShift);
            if (ctrl) Keyboard.s_pending.Add(Key.LeftCtrl);
            if (alt) Keyboard.s_pending.Add(Key.LeftAlt);
        }

        internal static void RecordLabel(Rect r, string text) => s_labels.Add(new GuiLabel { Rect = r, Text = text });

        public static void RunFrame(double targetMs)
        {
            if (s_quit) return;
            if (InFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
            s_targetMs = targetMs;
            InFrame = true;
            try
            {
                Time.frameCount++;
                FixedStepsLastFrame = 0;
                Counters.BeginFrame();
                var root = LowLevel.PlayerLoop.GetCurrentPlayerLoop();
                if (root.updateDelegate != null) Run(root);
                foreach (var stage in root.subSystemList ?? new LowLevel.PlayerLoopSystem[0])
                {
                    if (stage.type == typeof(L.FixedUpdate)) RunFixed(stage);
                    else Run(stage);
                }
                Lifecycle.FlushDestroys();
            }
            finally
            {
                Counters.EndFrame();
                InFrame = false;
            }
        }

        static void Run(in LowLevel.PlayerLoopSystem s)
        {
            try
            {
                if (s.updateDelegate != null) s.updateDelegate();
                else if (s.type != null && s_native.TryGetValue(s.type, out var work)) work();
            }
            catch (Exception e) { Debug.LogException(e); }
            if (s.subSystemList != null) foreach (var sub in s.subSystemList) Run(sub);
            if (Lifecycle.s_pendingDestroy.Count > 0 || Lifecycle.s_timedDestroy.Count > 0) Lifecycle.FlushDestroys();
        }

        // The FixedUpdate stage runs once for every 50 Hz step due by the frame's game time.
        static void RunFixed(in LowLevel.PlayerLoopSystem stage)
        {
            float fdt = Time.fixedDeltaTime;
            int cap = (int)Math.Ceiling(Time.maximumDeltaTime / fdt) + 1;
            while (Time.s_fixedTime + fdt <= Time.s_time + 1e-6 && FixedStepsLastFrame < cap)
            {
                Time.s_fixedTime += fdt;
                Time.s_inFixed = true;
                try { Run(stage); } finally { Time.s_inFixed = false; }
                FixedStepsLastFrame++;
            }
            if (Time.s_fixedTime + fdt <= Time.s_time) Time.s_fixedTime = Time.s_time; // a backlog beyond the cap is dropped
        }

        /// <summary>OnApplicationQuit on every live behaviour, then every object is destroyed.</summary>
        public static void Quit()
        {
            if (s_quit) return;
            s_quit = true;
            foreach (var b in Lifecycle.s_behaviours.ToArray())
                if (!b.m_destroyed && b.m_go.activeInHierarchy) Lifecycle.Send(b, Msg.OnApplicationQuit);
            foreach (var o in Object.s_live.ToArray()) if (o is GameObject g && (object)g.transform.parent == null) Object.DestroyImmediate(g);
            foreach (var o in Object.s_live.ToArray()) Object.DestroyImmediate(o);
        }

        internal static LowLevel.PlayerLoopSystem BuildDefaultLoop()
        {
            var stages = new (Type stage, (Type step, Action work)[] steps)[]
            {
                (typeof(L.TimeUpdate), new (Type, Action)[] { (typeof(L.TimeUpdate.WaitForLastPresentationAndUpdateTime), WaitAndUpdateTime) }),
                (typeof(L.Initialization), new (Type, Action)[] {
                    (typeof(L.Initialization.UpdateCameraMotionVectors), CameraMotionVectors),
                    (typeof(L.Initialization.DirectorSampleTime), () => { }),
                    (typeof(L.Initialization.AsyncUploadTimeSlicedUpdate), Uploads) }),
                (typeof(L.EarlyUpdate), new (Type, Action)[] {
                    (typeof(L.EarlyUpdate.UpdatePreloading), SceneManagement.SceneManager.UpdatePreloading),
                    (typeof(L.EarlyUpdate.UpdateMainGameViewRect), ViewRect),
                    (typeof(L.EarlyUpdate.ClearIntermediateRenderers), () => { s_renderers.Clear(); s_lights.Clear(); s_particles.Clear(); }),
                    (typeof(L.EarlyUpdate.ScriptRunDelayedStartupFrame), Lifecycle.RunPendingStarts) }),
                (typeof(L.FixedUpdate), new (Type, Action)[] {
                    (typeof(L.FixedUpdate.ScriptRunBehaviourFixedUpdate), () => { Lifecycle.RunPendingStarts(); Lifecycle.Broadcast(Msg.FixedUpdate); }),
                    (typeof(L.FixedUpdate.PhysicsFixedUpdate), Physics),
                    (typeof(L.FixedUpdate.ScriptRunDelayedFixedFrameRate), () => { }) }),
                (typeof(L.PreUpdate), new (Type, Action)[] {
                    (typeof(L.PreUpdate.PhysicsUpdate), Interpolate),
                    (typeof(L.PreUpdate.NewInputUpdate), Keyboard.Update) }),
                (typeof(L.Update), new (Type, Action)[] {
                    (typeof(L.Update.ScriptRunBehaviourUpdate), () => { Lifecycle.RunPendingStarts(); Lifecycle.Broadcast(Msg.Update); }),
                    (typeof(L.Update.ScriptRunDelayedDynamicFrameRate), () => Coroutines.Resume(Coroutines.WFrame)) }),
                (typeof(L.PreLateUpdate), new (Type, Action)[] {
                    (typeof(L.PreLateUpdate.DirectorUpdateAnimationBegin), () => { }),
                    (typeof(L.PreLateUpdate.ParticleSystemBeginUpdateAll), () => { foreach (var p in Live<ParticleSystem>()) p.Simulate(Time.deltaTime); }),
                    (typeof(L.PreLateUpdate.ScriptRunBehaviourLateUpdate), () => Lifecycle.Broadcast(Msg.LateUpdate)) }),
                (typeof(L.PostLateUpdate), new (Type, Action)[] {
                    (typeof(L.PostLateUpdate.UpdateAllRenderers), Gather),
                    (typeof(L.PostLateUpdate.PlayerUpdateCanvases), () => { foreach (var c in Live<Canvas>()) if (c.isActiveAndEnabled) c.m_elements = c.GetComponentsInChildren<EventSystems.UIBehaviour>().Length; }),
                    (typeof(L.PostLateUpdate.UpdateAudio), Audio),
                    (typeof(L.PostLateUpdate.PlayerEmitCanvasGeometry), () => { foreach (var c in Live<Canvas>()) if (c.isActiveAndEnabled && c.m_elements > 0) RenderStats.Draw(60, 2 * c.m_elements, 4 * c.m_elements); }),
                    (typeof(L.PostLateUpdate.FinishFrameRendering), () => { Render(); Gui(); }),
                    (typeof(L.PostLateUpdate.PlayerSendFrameComplete), () => Coroutines.Resume(Coroutines.WEndOfFrame)) }),
            };
            var root = new LowLevel.PlayerLoopSystem { subSystemList = new LowLevel.PlayerLoopSystem[stages.Length] };
            for (int i = 0; i < stages.Length; i++)
            {
                var subs = new LowLevel.PlayerLoopSystem[stages[i].steps.Length];
                for (int j = 0; j < subs.Length; j++)
                {
                    subs[j] = new LowLevel.PlayerLoopSystem { type = stages[i].steps[j].step };
                    s_native[stages[i].steps[j].step] = stages[i].steps[j].work;
                }
                root.subSystemList[i] = new LowLevel.PlayerLoopSystem { type = stages[i].stage, subSystemList = subs };
            }
            return root;
        }

        static List<T> Live<T>() where T : Component
        {
            var l = new List<T>();
            foreach (var o in Object.s_live) if (o is T t && !t.m_destroyed && t.m_go != null && t.m_go.activeInHierarchy) l.Add(t);
            return l;
        }

        // Sleeps until the previous frame has lasted the host's frame length, then advances Time.
        static void WaitAndUpdateTime()
        {
            if (s_lastStart >= 0)
            {
                double until = s_lastStart + s_targetMs / 1000.0;
                for (double rem; (rem = until - Time.realtimeSinceStartupAsDouble) > 0;)
                    if (rem > 0.002) Thread.Sleep(Math.Max(1, (int)((rem - 0.0015) * 1000))); else Thread.Yield();
            }
            double now = Time.realtimeSinceStartupAsDouble;
            double udt = s_lastStart >= 0 ? now - s_lastStart : Time.fixedDeltaTime;
            s_lastStart = now;
            float dt = (float)Math.Min(udt, Time.maximumDeltaTime) * Time.timeScale;
            Time.s_delta = dt;
            Time.s_time += dt;
        }

        static readonly Dictionary<Camera, Vector3> s_prevCamPos = new Dictionary<Camera, Vector3>();
        static void CameraMotionVectors()
        {
            s_prevCamPos.Clear();
            foreach (var c in Live<Camera>()) s_prevCamPos[c] = c.transform.position;
        }
        static float s_aspect;
        static void ViewRect() => s_aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        static void Uploads()
        {
            var list = Texture2D.s_uploads.ToArray();
            Texture2D.s_uploads.Clear();
            foreach (var t in list) t.Upload();
        }

        static void Physics()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = Live<Rigidbody>();
            foreach (var rb in bodies) rb.Step(dt);
            // Contacts: a moving body wakes sleeping bodies it touches (within 0.5 m).
            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i].IsSleeping()) continue;
                var p = bodies[i].transform.position;
                for (int j = 0; j < bodies.Count; j++)
                    if (j != i && bodies[j].m_sleeping && !bodies[j].isKinematic && (bodies[j].transform.position - p).sqrMagnitude < 0.25f) bodies[j].WakeUp();
            }
        }
        static readonly Dictionary<Rigidbody, Vector3> s_renderPos = new Dictionary<Rigidbody, Vector3>();
        static void Interpolate()
        {
            s_renderPos.Clear();
            float ahead = Time.time - Time.fixedTime;
            foreach (var rb in Live<Rigidbody>()) if (!rb.IsSleeping()) s_renderPos[rb] = rb.transform.position + rb.velocity * ahead;
        }

        static void Audio()
        {
            float dt = Time.deltaTime;
            foreach (var s in Live<AudioSource>())
            {
                if (!s.isPlaying) continue;
                s.time += dt * s.pitch;
                if (s.clip != null && s.clip.length > 0 && s.time >= s.clip.length)
                {
                    if (s.loop) s.time %= s.clip.length; else { s.Stop(); continue; }
                }
            }
        }

        static void Gather()
        {
            s_renderers.Clear(); s_lights.Clear(); s_particles.Clear();
            foreach (var o in Object.s_live)
            {
                if (!(o is Component c) || c.m_destroyed || c.m_go == null || !c.m_go.activeInHierarchy) continue;
                if (c is Renderer r) { if (r.enabled) s_renderers.Add(r); }
                else if (c is Light l && l.enabled && l.intensity > 0) s_lights.Add(l);
                else if (c is ParticleSystem p && p.m_count > 0) s_particles.Add(p);
            }
            s_renderers.Sort((a, b) => a.MaterialKey.CompareTo(b.MaterialKey));
        }

        // Each camera: a shadow pass per shadow-casting light (from Medium quality up), a base pass per visible
        // renderer (renderers of one material batch together), an additive pass per point light in range, particles.
        static void Render()
        {
            var cams = Camera.allCameras;
            Array.Sort(cams, (a, b) => a.depth.CompareTo(b.depth));
            bool shadows = QualitySettings.shadows != ShadowQuality.Disable;
            foreach (var cam in cams)
            {
                var cp = cam.transform.position;
                float far2 = cam.farClipPlane * cam.farClipPlane;
                var visible = s_renderers.FindAll(r => (r.transform.position - cp).sqrMagnitude <= far2);
                if (shadows)
                    foreach (var l in s_lights)
                        if (l.shadows != LightShadows.None)
                        {
                            int mat = -1;
                            foreach (var r in visible) { RenderStats.Draw(100, r.Triangles, r.Vertices, r.MaterialKey != mat); mat = r.MaterialKey; }
                        }
                int last = -1;
                foreach (var r in visible)
                {
                    RenderStats.Draw(10 + r.MaterialKey, r.Triangles, r.Vertices, r.MaterialKey != last);
                    last = r.MaterialKey;
                    var rp = r.transform.position;
                    foreach (var l in s_lights)
                        if (l.type != LightType.Directional && (l.transform.position - rp).sqrMagnitude <= l.range * l.range)
                            RenderStats.Draw(20 + r.MaterialKey, r.Triangles, r.Vertices);
                }
                foreach (var p in s_particles)
                    if ((p.transform.position - cp).sqrMagnitude <= far2) RenderStats.Draw(50, 2L * p.m_count, 4L * p.m_count);
            }
        }

        // IMGUI: every behaviour with OnGUI gets a Layout event, then a Repaint event.
        static void Gui()
        {
            s_labels.Clear();
            var list = Lifecycle.s_behaviours.FindAll(b => Lifecycle.Has(b, Msg.OnGUI));
            if (list.Count == 0) return;
            // OnGUI gets only these two events per frame here. Unity also sends it mouse, keyboard
            // and other input events as they happen.
            foreach (var t in new[] { EventType.Layout, EventType.Repaint })
            {
                if (t == EventType.Repaint) s_labels.Clear();
                Event.current = new Event(t);
                foreach (var b in list)
                {
                    if (!b.m_live || !b.m_started || b.m_destroyed) continue;
                    GUI.ResetState();
                    Lifecycle.Send(b, Msg.OnGUI);
                }
            }
            Event.current = null;
            GUI.ResetState();
        }
    }
}
