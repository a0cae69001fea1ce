// Stand-in for UnityEngine.AudioClip, AudioSource, AudioListener and UnityEngine.Audio.AudioMixer/AudioMixerGroup
// (Unity audio module): no sound; sources track what is "playing" against the clock (Time.unscaledTime).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        int m_Samples, m_Channels = 1, m_Frequency = 44100;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? m_Samples / (float)m_Frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, mute, playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float start = -1f, pausedAt = -1f, oneShotEnd = -1f;

        float Len(AudioClip c) => c == null ? 0f : c.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
        float Now => Time.unscaledTime;
        public bool isPlaying => pausedAt < 0f && ((start >= 0f && Now >= start && (loop || Now < start + Len(clip))) || Now < oneShotEnd);
        public float time
        {
            get { if (start < 0f) return 0f; float t = (pausedAt >= 0f ? pausedAt : Now) - start; float l = Len(clip); return t < 0f ? 0f : loop && l > 0f ? t % l : Mathf.Min(t, l); }
            set { if (start >= 0f) start = (pausedAt >= 0f ? pausedAt : Now) - value; }
        }
        public void Play() { start = Now; pausedAt = -1f; }
        public void PlayDelayed(float delay) { start = Now + delay; pausedAt = -1f; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + Len(clip)); }
        public void Stop() { start = -1f; pausedAt = -1f; oneShotEnd = -1f; }
        public void Pause() { if (pausedAt < 0f) pausedAt = Now; }
        public void UnPause() { if (pausedAt >= 0f) { if (start >= 0f) start += Now - pausedAt; pausedAt = -1f; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new();
        public AudioMixerGroup[] groups = new AudioMixerGroup[0];
        /// <summary>
        /// SetFloat and GetFloat always return true here, and GetFloat gives 0 for a name that was
        /// never set; Unity returns false when the name is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value) || true;
        public bool ClearFloat(string name) => values.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
