/*
 * Plays impact feedback when this object collides: the first feedback set whose impact range
 * contains the collision's relative speed plays a random sound and spawns a random effect at a
 * contact point, and can trigger a vibration. Only one set fires per collision. Awake caches the
 * Rigidbody and Collider, caps spin speed, and can start the body asleep.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ExtendedRigidbody : MonoBehaviour
{
    public bool sleeping;

    public CollisionFeedback[] collisionSets;

    internal Rigidbody body;
    internal Collider coll;

    public float maxAngularVelocity = 60f;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        coll = GetComponent<Collider>();

        if (body)
        {
            // The cap is copied once in Awake, so changing the field later does not affect the
            // body.
            body.maxAngularVelocity = maxAngularVelocity;

            if (sleeping)
                body.Sleep();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var soundPlayed = false;

        // Impact speed is per collision, so every contact checks the same value; in practice only
        // the first contact can match.
        foreach (var contact in collision.contacts)
        {
            if (soundPlayed)
                break;

            // Order matters: the first set whose range matches wins, and the break below skips the
            // rest.
            foreach (var feedback in collisionSets)
            {
                var impact = collision.relativeVelocity.magnitude;
                if (!ImpactForceWithinRange(feedback, impact))
                    continue;

                // Audio
                if (feedback.sounds.Length > 0)
                {
                    var sound = Audio.PlayClipAt(feedback.sounds[UnityEngine.Random.Range(0, feedback.sounds.Length)], contact.point, 1f, 1f, true);

                    if (sound)
                    {
                        // Louder for harder hits: an impact of 3 with volume 0.5 gives 1.5.
                        sound.volume = impact * feedback.volume;
                        // This gives a pitch in [1 - randomPitch, 1 + randomPitch]; randomPitch
                        // 0.2 gives 0.8 to 1.2.
                        sound.source.pitch = 1f + (-1f + UnityEngine.Random.value * 2f) * feedback.randomPitch;
                        sound.source.minDistance = 4;
                    }
                }

                // Effects
                if (feedback.effectPrefabs.Length > 0)
                {
                    var effect = Instantiate(feedback.effectPrefabs[UnityEngine.Random.Range(0, feedback.effectPrefabs.Length)], contact.point, Quaternion.identity);

                    if (feedback.alignEffectToSurface)
                    {
                        var fwd = effect.transform.forward;
                        // Projects the effect's forward onto the contact plane. On a wall facing
                        // the forward axis the projection is near zero, so the rotation is skipped
                        // to avoid an undefined look direction.
                        var slopeFwd = fwd - Vector3.Dot(fwd, contact.normal) * contact.normal;
                        if (slopeFwd.magnitude > .02f)
                            effect.transform.rotation = Quaternion.LookRotation(slopeFwd, contact.normal);
                    }
                }

                // Vibration
                if (feedback.vibrationType != ImpactVibration.None)
                {
                    switch (feedback.vibrationType)
                    {
                        case ImpactVibration.Small:
                            Vibration.Impact(IosTapticFeedback.ImpactFeedback.Light);
                            break;
                        case ImpactVibration.Medium:
                            Vibration.Impact(IosTapticFeedback.ImpactFeedback.Medium);
                            break;
                        case ImpactVibration.Large:
                            Vibration.Impact(IosTapticFeedback.ImpactFeedback.Heavy);
                            break;
                        default:
                            break;
                    }
                }

                // This is set even if the set had no sounds, so matching any set ends all feedback
                // for this collision.
                soundPlayed = true;
                break;
            }
        }
    }

    private bool ImpactForceWithinRange(CollisionFeedback feedback, float force)
    {
        // A set with both limits at zero or below matches every impact. Otherwise the bounds are
        // exclusive: with 0 and 5, an impact of 5 fails and 4.9 passes.
        if(feedback.minImpact <= 0f && feedback.maxImpact <= 0)
        {
            return true;
        }
        else if (force > feedback.minImpact && force < feedback.maxImpact)
        {
            return true;
        }

        return false;
    }

    [Serializable]
    public class CollisionFeedback
    {
        public string Name;

        [Header("Impact range")]
        public float minImpact;
        public float maxImpact = 5f;

        [Header("Audio")]
        public AudioClip[] sounds;
        [Range(0f, 3f)] public float randomPitch;
        public float volume = 1f;

        [Header("Effects")]
        public GameEffect[] effectPrefabs;
        public bool alignEffectToSurface;

        [Header("Vibration")]
        public ImpactVibration vibrationType;
    }

    public enum ImpactVibration
    {
        None,
        Small,
        Medium,
        Large
    }
}
