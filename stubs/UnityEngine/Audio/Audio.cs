// Stand-in for Unity's audio (AudioSource, AudioClip, AudioMixer and its groups): they hold
// their values and playing state; no sound is made.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        /// <summary>
        /// Neither call touches the array: Unity fills GetData's buffer with the clip's samples and
        /// SetData stores them, but here both only return true.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) => true;
        public bool SetData(float[] data, int offsetSamples) => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt;
        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public bool spatialize { get; set; }
        public float reverbZoneMix { get; set; } = 1;
        public float dopplerLevel { get; set; } = 1;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        // Playing lasts for the clip's length (forever when looping or when there is no clip length).
        public bool isPlaying => playing && !paused && (loop || clip == null || clip.length <= 0 || Time.time - startedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        public float time { get => playing ? Time.time - startedAt : 0; set => startedAt = Time.time - value; }
        public int timeSamples { get => (int)(time * (clip?.frequency ?? 44100)); set => time = (float)value / (clip?.frequency ?? 44100); }
        public void Play() { playing = true; paused = false; startedAt = Time.time; }
        /// <summary>
        /// Unity waits this many samples before playing; here the delay is ignored, and
        /// PlayScheduled below likewise ignores its start time.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); startedAt += delay; }
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void SetScheduledEndTime(double time) { }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        /// <summary>
        /// Unity makes a temporary object with an AudioSource at the point and removes it when the
        /// clip ends; here no object is made.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        internal override void OnActivated() { bool first = !awoken; base.OnActivated(); if (first && playOnAwake && clip != null && enabled) Play(); }
    }


}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal, UnscaledTime }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        /// <summary>
        /// Any name is accepted and stored; Unity returns false for a name that is not an exposed
        /// parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        public bool ClearFloat(string name) => parameters.Remove(name);
        /// The host or a test gives the mixer its groups (paths such as "Master/Music").
        public AudioMixerGroup AddGroup(string path) { var g = new AudioMixerGroup { name = path.Split('/').Last(), audioMixer = this, path = path }; groups.Add(g); return g; }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
            => groups.Where(g => string.IsNullOrEmpty(subPath) || g.path.Split('/').Any(p => p.StartsWith(subPath, StringComparison.OrdinalIgnoreCase)) || g.path.StartsWith(subPath, StringComparison.OrdinalIgnoreCase)).ToArray();
    }
    public class AudioMixerGroup : Object
    {
        internal string path = "";
        public AudioMixer audioMixer { get; internal set; }
    }
}
