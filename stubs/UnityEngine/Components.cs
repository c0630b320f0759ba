// Stand-in for the Unity engine: the native scene components (light, rigidbody, audio, particles, camera,
// renderers, animator, canvas). Their per-frame work is done by the player-loop steps in Loop.cs.
using System;

namespace UnityEngine
{
    public enum LightType { Directional, Point }
    public enum LightShadows { None, Soft }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; } = LightShadows.None;
    }

    // Simulated by FixedUpdate.PhysicsFixedUpdate: gravity, a ground plane at y = 0, sleeping when at rest.
    public sealed class Rigidbody : Component
    {
        internal bool m_sleeping;
        internal float m_restTime;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public bool IsSleeping() => m_sleeping || isKinematic;
        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; }
        public void WakeUp() { m_sleeping = false; m_restTime = 0; }

        internal void Step(float dt)
        {
            if (isKinematic || m_sleeping || m_destroyed || !gameObject.activeInHierarchy) return;
            var v = velocity;
            if (useGravity) v += new Vector3(0, -9.81f, 0) * dt;
            v *= 1f / (1f + drag * dt);
            var p = transform.position + v * dt;
            // Unity has no built-in ground, but here a body that goes below y = 0 is put back at
            // 0. Its vertical speed is reversed and scaled by 0.3, and its horizontal speed is
            // scaled by 0.8.
            if (p.y < 0f) { p.y = 0f; v = new Vector3(v.x * 0.8f, -v.y * 0.3f, v.z * 0.8f); }
            transform.position = p;
            velocity = v;
            m_restTime = v.sqrMagnitude < 0.01f && p.y <= 0.001f ? m_restTime + dt : 0f;
            if (m_restTime > 0.5f) Sleep();
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Nothing sets this, so it is always 0 in this stub; in Unity it is the clip's length in
        /// seconds.
        /// </summary>
        public float length { get; private set; }
    }

    // Mixed by PostLateUpdate.UpdateAudio: playing sources advance their time; a clip that ends stops unless looping.
    public sealed class AudioSource : Behaviour
    {
        internal bool m_playing;
        public AudioClip clip { get; set; }
        public bool isPlaying => m_playing && isActiveAndEnabled;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public void Play() { m_playing = true; time = 0; }
        public void Stop() { m_playing = false; time = 0; }
        internal override void NativeAwake() { if (playOnAwake && clip != null && !m_playing) Play(); }
    }

    // Simulated by PreLateUpdate.ParticleSystemBeginUpdateAll (emission, ageing) and drawn by the cameras.
    public sealed class ParticleSystem : Component
    {
        internal bool m_playing, m_awake;
        internal float[] m_age = new float[1000];
        internal int m_count;
        internal float m_emitAcc;
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_playing;
        public void Play() => Play(true);
        /// <summary>
        /// The withChildren argument is ignored here; in Unity, true also plays the particle
        /// systems on child objects.
        /// </summary>
        public void Play(bool withChildren) { m_playing = true; }
        internal override void NativeAwake() { if (!m_awake) { m_awake = true; if (playOnAwake) Play(); } }

        internal void Simulate(float dt)
        {
            if (m_destroyed || !gameObject.activeInHierarchy) return;
            if (m_age.Length < maxParticles) Array.Resize(ref m_age, maxParticles);
            int n = 0;
            for (int i = 0; i < m_count; i++) { float a = m_age[i] + dt; if (a < startLifetime) m_age[n++] = a; }
            m_count = n;
            if (!m_playing) return;
            m_emitAcc += emissionRate * dt;
            while (m_emitAcc >= 1f && m_count < maxParticles) { m_age[m_count++] = 0f; m_emitAcc -= 1f; }
            if (m_emitAcc > 1f) m_emitAcc = 1f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        // A unit box: 12 triangles, 24 vertices.
        internal virtual int Triangles => 12;
        internal virtual int Vertices => 24;
        internal virtual int MaterialKey => 1;
    }
    public class SkinnedMeshRenderer : Renderer { internal override int Triangles => 2000; internal override int Vertices => 1200; internal override int MaterialKey => 2; }

    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }
        public float farClipPlane { get; set; } = 1000f;
        public static int allCamerasCount { get { int n = 0; foreach (var o in Object.s_live) if (o is Camera c && c.isActiveAndEnabled) n++; return n; } }
        public static Camera[] allCameras => Array.FindAll(FindObjectsByType<Camera>(FindObjectsSortMode.InstanceID), c => c.isActiveAndEnabled);
    }

    public sealed class Canvas : Behaviour
    {
        internal int m_elements;
    }
}
