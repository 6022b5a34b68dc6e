    /*
     * Destroys its game object once the added-up scaled or unscaled frame time exceeds time
     * seconds.
     */
    using UnityEngine;

    public class DestroyAfterTime : MonoBehaviour
    {
        public bool useUnscaledTime = false;
        public float time = 1;
        float t = 0;
        void Update()
        {
            var delta = Time.deltaTime;
            if (useUnscaledTime) {
                delta = Time.unscaledDeltaTime;
            }
            t += delta;
            if (t > time) {
                Destroy(gameObject);
            }
        }
    }
