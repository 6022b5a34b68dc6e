// Stand-ins for UnityEngine's AudioClip and AudioSource: nothing is heard. A source plays from Play() until
// Stop(), or, for a clip with a length, until that much unscaled time (over |pitch|) has passed.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; }
        public int frequency { get; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public float minDistance = 1f;

        bool playing;
        float playStart;

        public bool isPlaying =>
            playing && (clip == null || Time.unscaledTime - playStart < Duration(clip));

        // Seconds the clip takes at this pitch; a clip of unknown length, or pitch 0, never ends by itself.
        float Duration(AudioClip c) => c.length > 0 && pitch != 0 ? c.length / Math.Abs(pitch) : float.PositiveInfinity;

        void OnDisable() => Stop();

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = clip != null;
            playStart = Time.unscaledTime;
        }

        public void Stop() { playing = false; }
    }
}
