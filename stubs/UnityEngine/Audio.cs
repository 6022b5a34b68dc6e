// Stand-ins for UnityEngine's AudioClip and AudioSource: nothing is heard. A source plays from Play() until
// Stop(), or, for a clip with a length that does not loop, until that much unscaled time (over |pitch|) has
// passed; one-shots count as playing for their clip's length. playOnAwake starts it when enabled.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Unity makes clips with AudioClip.Create or by import; the scene builder may also make blank ones (length 0).
        public AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public bool loop;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public bool playOnAwake = true;
        public bool mute;

        bool playing;
        float playStart, oneShotEnd;

        public bool isPlaying =>
            (playing && (loop || clip == null || Time.unscaledTime - playStart < Duration(clip))) || Time.unscaledTime < oneShotEnd;

        // Seconds the clip takes at this pitch; a clip of unknown length, or pitch 0, never ends by itself.
        float Duration(AudioClip c) => c.length > 0 && pitch != 0 ? c.length / Math.Abs(pitch) : float.PositiveInfinity;

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = clip != null;
            playStart = Time.unscaledTime;
        }

        public void Stop() { playing = false; oneShotEnd = 0; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            float d = Duration(clip);
            if (!float.IsInfinity(d)) oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + d);
        }
    }
}
