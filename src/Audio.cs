/*
 * Plays one-off sounds by making a throwaway object that holds a GameSound and an AudioSource for
 * each clip. The group overload draws a random clip first. The enabled flag stops new sounds from
 * starting, and GameSound keeps sounds that are already playing silent while it is off.
 */
using UnityEngine;

public static class Audio
{
    public static bool enabled = true;

    public static void PlayClip(AudioClip clip, float volume = 1f)
    {
        PlayClipAt(clip, Vector3.zero, volume, 0f, true);
    }

    public static void PlayClip(AudioGroup group, float volume = 1f)
    {
        if (group)
            PlayClip(group.GetClip(), volume);
    }

    // A one-off sound object at position; with destroyWhenDone it removes itself once the clip has played
    public static GameSound PlayClipAt(AudioClip clip, Vector3 position, float volume, float spatialBlend, bool destroyWhenDone)
    {
        if (!enabled || !clip)
            return null;

        GameObject obj = new GameObject("Sound " + clip.name);
        obj.transform.position = position;
        GameSound sound = obj.AddComponent<GameSound>();
        sound.source = obj.AddComponent<AudioSource>();
        sound.source.clip = clip;
        sound.source.spatialBlend = spatialBlend;
        sound.source.volume = sound.volume = volume;
        sound.source.Play();
        // Destruction is delayed by the clip's length, so the object goes away once the clip has
        // played through.
        if (destroyWhenDone)
            Object.Destroy(obj, clip.length);
        return sound;
    }
}
