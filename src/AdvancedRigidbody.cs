/*
 * Adds impact feedback and start-up tuning to a physics object. Awake caches the Rigidbody,
 * Collider and VehicleSkin on the same GameObject, applies the angular velocity cap and can put
 * the body to sleep. OnCollisionEnter turns the collision's relative speed into one sound and one
 * effect, taken from the first feedback set whose range fits; without a Rigidbody it does nothing.
 */
using UnityEngine;

public class AdvancedRigidbody : MonoBehaviour
{
    public bool sleeping;
    public bool reactToPawnsLanding;
    public float maxAngularVelocity = 60f;
    /// <summary>
    /// Checked in array order, and only the first set whose range contains the impact speed is
    /// used.
    /// </summary>
    public CollisionFeedback[] collisionSets;

    [System.NonSerialized] public Rigidbody body;
    [System.NonSerialized] public Collider coll;
    [System.NonSerialized] public VehicleSkin skin;

    [System.Serializable]
    public class CollisionFeedback
    {
        public string Name;

        [Header("Impact range")]
        public float minImpact;
        public float maxImpact = 5f;

        [Header("Audio")]
        public AudioClip[] sounds;
        public float volume = 1f;
        [Range(0f, 3f)]
        public float randomPitch;

        [Header("Effects")]
        public GameEffect[] effects;
    }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        coll = GetComponent<Collider>();
        skin = GetComponent<VehicleSkin>();

        if (body)
        {
            body.maxAngularVelocity = maxAngularVelocity;
            if (sleeping)
            {
                body.Sleep();
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!body)
            return;

        bool handled = false;
        // The impact does not depend on the contact, so if the first contact matches no set, later
        // ones cannot either; feedback plays at most once, at the first contact point.
        foreach (ContactPoint contact in collision.contacts)
        {
            if (handled)
                break;

            foreach (CollisionFeedback feedback in collisionSets)
            {
                float impact = collision.relativeVelocity.magnitude;
                // Both bounds are exclusive: with sets [0,5] and [2,10], speed 3 picks the first,
                // and exactly 5 picks the second.
                if (impact > feedback.minImpact && impact < feedback.maxImpact)
                {
                    if (feedback.sounds.Length > 0 && Audio.enabled)
                    {
                        GameSound sound = Audio.PlayClipAt(feedback.sounds[Random.Range(0, feedback.sounds.Length)], contact.point, 1f, 1f, true);
                        // Volume grows with speed, e.g. impact 3 with volume 0.2 gives 0.6.
                        sound.volume = impact * feedback.volume;
                        // Pitch falls uniformly within 1 ± randomPitch, so 0.3 gives 0.7 to 1.3.
                        sound.source.pitch = 1f + (-1f + Random.value * 2f) * feedback.randomPitch;
                        sound.source.minDistance = 4f;
                    }

                    if (feedback.effects.Length > 0)
                    {
                        GameEffect effect = Instantiate(feedback.effects[Random.Range(0, feedback.effects.Length)], contact.point, Quaternion.identity);
                        if (skin)
                        {
                            effect.SetParticleColor(skin.color);
                        }
                    }

                    handled = true;
                    break;
                }
            }
        }
    }
}
