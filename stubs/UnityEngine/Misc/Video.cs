// Stand-in for UnityEngine.Video: VideoPlayer plays by the clock; when its length (settable, default from the clip)
// runs out it raises loopPointReached (and loops or stops). VideoClip holds its values.
using System;
using UnityEngine.Events;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
    public enum VideoTimeSource { AudioDSPTimeSource, GameTimeSource }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30;
        public uint width { get; set; }
        public uint height { get; set; }
        public string originalPath { get; set; } = "";
        public ushort audioTrackCount { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public event EventHandler loopPointReached, prepareCompleted, started, frameDropped, seekCompleted;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        static readonly System.Collections.Generic.List<VideoPlayer> players = new System.Collections.Generic.List<VideoPlayer>();
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.LateSystems += () => { foreach (var p in players.ToArray()) p.Advance(); };
            Engine.ResetSystems += () => players.Clear();
        }

        VideoClip clipValue;
        double lengthOverride = -1;
        bool playing, paused, prepared;
        public VideoSource source { get; set; }
        public VideoClip clip { get => clipValue; set { clipValue = value; time = 0; prepared = false; } }
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1;
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public float targetCameraAlpha { get; set; } = 1;
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public VideoTimeSource timeSource { get; set; } = VideoTimeSource.GameTimeSource;
        public ushort audioTrackCount => clipValue?.audioTrackCount ?? 0;
        public Texture texture => targetTexture;
        public bool sendFrameReadyEvents { get; set; }
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isPrepared => prepared;
        public bool canSetTime => true;
        public double time { get; set; }
        /// Seconds the video lasts: the clip's length unless the host or a test sets it.
        public double length { get => lengthOverride >= 0 ? lengthOverride : clipValue?.length ?? 0; set => lengthOverride = value; }
        public double frameRate => clipValue?.frameRate ?? 30;
        public ulong frameCount => (ulong)Math.Max(0, length * frameRate);
        public long frame { get => (long)(time * frameRate); set => time = value / frameRate; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public AudioSource GetTargetAudioSource(ushort trackIndex) => null;
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
        public void SetDirectAudioMute(ushort trackIndex, bool mute) { }

        public void Prepare() { if (!prepared) { prepared = true; prepareCompleted?.Invoke(this); } }
        public void Play()
        {
            Prepare();
            if (!players.Contains(this)) players.Add(this);
            bool was = playing && !paused;
            playing = true; paused = false;
            if (!was) started?.Invoke(this);
        }
        public void Pause() { if (playing) paused = true; }
        public void Stop() { playing = false; paused = false; time = 0; prepared = false; players.Remove(this); }
        public void StepForward() => time += 1 / frameRate;

        void Advance()
        {
            if (this == null) { players.Remove(this); return; }
            if (!isPlaying || !isActiveAndEnabled) return;
            time += Time.deltaTime * playbackSpeed;
            if (length > 0 && time >= length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping) time -= length; else { time = length; playing = false; players.Remove(this); }
            }
        }
        internal override void OnActivated() { bool first = !awoken; base.OnActivated(); if (first && playOnAwake && enabled) Play(); }
        internal override void OnDeactivated() { base.OnDeactivated(); if (playing) Stop(); }
    }
}
