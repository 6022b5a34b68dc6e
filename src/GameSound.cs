/*
 * Keeps a source at its set volume, or silent while audio is disabled.
 */
using UnityEngine;

public class GameSound : MonoBehaviour
{
    public AudioSource source;
    public float volume = 1f;

    void Update()
    {
        source.volume = Audio.enabled ? volume : 0f;
    }
}
