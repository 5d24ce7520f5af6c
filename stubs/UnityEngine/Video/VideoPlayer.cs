// Stand-in of the Unity engine: UnityEngine.Video. No decoder is here: a player keeps its play
// state in game time. Prepare with a clip makes it prepared and reports
// prepareCompleted at once; without one it stays unprepared. A clip plays for its length
// (looping clips until Stop); the play state is brought up to date when it is read.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum Video3DLayout { No3D, SideBySide3D, OverUnder3D }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public sealed class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        bool prepared;
        bool started;
        bool paused;
        float startedAt;
        float pausedAt;
        VideoClip currentClip;

        public event EventHandler prepareCompleted;

        /// <summary>
        /// Source is only stored. Prepare reads nothing but the clip, so a Url source never becomes
        /// prepared here, unlike Unity.
        /// </summary>
        public VideoSource source { get; set; }
        public VideoClip clip { get => currentClip; set { if (!ReferenceEquals(currentClip, value)) { Stop(); prepared = false; } currentClip = value; } }
        /// <summary>
        /// Nothing in this stub reads playOnAwake, so a player never starts by itself, unlike
        /// Unity.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public Video3DLayout targetCamera3DLayout { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }

        public double length => currentClip != null ? currentClip.length : 0.0;
        public bool isPrepared => prepared;
        public bool isPaused { get { Advance(); return prepared && paused; } }
        public bool isPlaying { get { Advance(); return started && !paused; } }

        public void Prepare()
        {
            if (prepared) return;
            if (currentClip == null) return;
            prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!prepared) Prepare();
            if (!prepared) return;
            if (paused) { paused = false; startedAt = Time.time - pausedAt; return; }
            if (!started) { started = true; startedAt = Time.time; }
        }

        public void Pause()
        {
            if (started && !paused) { paused = true; pausedAt = Time.time - startedAt; }
        }

        public void Stop() { started = false; paused = false; prepared = false; }

        void Advance()
        {
            if (!started || paused || playbackSpeed <= 0f) return;
            double end = length / playbackSpeed;
            if (Time.time - startedAt < end) return;
            if (isLooping) startedAt += (float)(end > 0 ? Math.Floor((Time.time - startedAt) / end) * end : Time.time - startedAt);
            else started = false;
        }
    }
}
