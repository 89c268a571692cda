// Stand-in for Unity's audio (UnityEngine: AudioSource, AudioClip, AudioListener, Microphone; UnityEngine.Audio:
// AudioMixer; not available here): only the members this project calls. Clips keep their samples, sources keep
// their play state over Time.time (Play resumes a paused source, starts a stopped one at the time set while it was
// stopped, restarts a playing one; a new clip stops the source); nothing sounds and no microphone exists.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples * channels)] };

        // offsetSamples counts sample frames; the data is interleaved by channel.
        public bool SetData(float[] source, int offsetSamples)
        {
            if (source == null) return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < source.Length && data.Length > 0; i++) data[(start + i) % data.Length] = source[i];
            return true;
        }
        public bool GetData(float[] target, int offsetSamples)
        {
            if (target == null) return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < target.Length; i++) target[i] = data.Length > 0 ? data[(start + i) % data.Length] : 0f;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime, offset;
        AudioClip _clip;
        public AudioClip clip
        {
            get => _clip;
            set { if (value != _clip) Stop(); _clip = value; }
        }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        float Elapsed() => offset + (Time.time - startTime) * pitch;
        // Playing ends by itself when a non-looping clip has run its length.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0 && Elapsed() >= clip.length) { playing = false; offset = 0; }
                return playing;
            }
        }
        public float time
        {
            get
            {
                if (!isPlaying) return offset;
                float t = Elapsed();
                return clip != null && clip.length > 0 ? t % clip.length : t;
            }
            set { offset = value; startTime = Time.time; }
        }

        public void Play()
        {
            if (isPlaying) offset = 0;
            playing = clip != null;
            startTime = Time.time;
        }
        public void Stop() { playing = false; offset = 0; }
        public void Pause() { if (isPlaying) offset = Elapsed(); playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    // No recording device exists here.
    public static class Microphone
    {
        public static string[] devices => new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => null;
        public static void End(string deviceName) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
    }
}
