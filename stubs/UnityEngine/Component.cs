// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: parts attached to a GameObject. Scripts get
// their messages (Awake, OnEnable, Start, Update, ...) from StandIn; MonoBehaviour runs coroutines.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Lifecycle messages come from StandIn, and enabling or disabling a Behaviour syncs it there
    /// at once; StartCoroutine takes only an IEnumerator, unlike Unity, which also accepts a method
    /// name.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on, queued;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { if (value == isEnabled) return; isEnabled = value; StandIn.Sync(this); }
        }

        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (destroyed || !go.activeInHierarchy || go.IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Run(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }

        public void StopAllCoroutines()
        {
            foreach (var c in StandIn.running) if (c.owner == this) c.done = true;
        }
    }
}
