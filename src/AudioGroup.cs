/*
 * Holds alternative clips and returns a random one, or null when empty.
 */
using UnityEngine;

public class AudioGroup : ScriptableObject
{
    public AudioClip[] clips = new AudioClip[0];

    public AudioClip GetClip()
    {
        return clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
    }
}
