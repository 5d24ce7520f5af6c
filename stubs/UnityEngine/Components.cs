// Stand-in of the Unity engine: renderers, Camera, AudioSource and ParticleSystem as plain state.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// The first read creates a new material with no properties, so its color reads white. In
        /// Unity, the first read copies the renderer's shared material.
        /// </summary>
        public Material material { get => instance ??= new Material(null); set => instance = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public RenderTexture targetTexture { get; set; }
        public float aspect => targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
    }

    // Nothing is heard: the source keeps its play state in game time. A clip plays for its length
    // (looping clips until Stop); Play with no clip plays nothing.
    public class AudioSource : Behaviour
    {
        bool started;
        bool paused;
        float startedAt;
        float pausedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => started && !paused && clip != null && (loop || Time.time - startedAt < clip.length);

        public void Play() { started = true; paused = false; startedAt = Time.time; }
        public void Stop() { started = false; paused = false; }
        public void Pause() { if (started && !paused) { paused = true; pausedAt = Time.time - startedAt; } }
        public void UnPause() { if (paused) { paused = false; startedAt = Time.time - pausedAt; } }
    }

    // Nothing is drawn: Emit adds particles that live for the start lifetime (5 s, Unity's default)
    // of game time; Play and Stop only switch isPlaying, as no emission rate is simulated.
    public sealed class ParticleSystem : Component
    {
        const float Lifetime = 5f;
        readonly List<float> deaths = new List<float>();
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        bool colorOverLifetimeEnabled;

        public bool isPlaying { get; private set; }
        public int particleCount { get { deaths.RemoveAll(d => d <= Time.time); return deaths.Count; } }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() => deaths.Clear();
        public void Emit(int count) { for (int i = 0; i < count; i++) deaths.Add(Time.time + Lifetime); }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.colorOverLifetimeEnabled; set => system.colorOverLifetimeEnabled = value; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
