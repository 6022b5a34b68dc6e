// Stand-ins for UnityEngine's AudioClip and AudioSource: nothing is heard. A source with a clip plays from Play()
// until Stop() or until it is disabled; clips have no length here.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public float minDistance = 1f;

        bool playing;

        public bool isPlaying => playing;

        void OnDisable() => Stop();

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = clip != null;
        }

        public void Stop() { playing = false; }
    }
}
