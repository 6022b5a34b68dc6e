// Stand-in for UnityEngine.EventSystems.EventSystem and BaseRaycaster: the current event system runs its input
// module each frame and raycasts through every enabled raycaster, topmost hit first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // The first enabled event system that still exists.
        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        protected virtual void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }

        // Each frame the current event system lets the first enabled input module on its object process input.
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = null;
            foreach (var m in GetComponents<BaseInputModule>())
                if (m.isActiveAndEnabled) { module = m; break; }
            if (module != null) module.Process();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in FindObjectsOfType<BaseRaycaster>())
                if (raycaster.isActiveAndEnabled) raycaster.Raycast(eventData, raycastResults);
            for (int i = 0; i < raycastResults.Count; i++) { var r = raycastResults[i]; r.index = i; raycastResults[i] = r; }
            raycastResults.Sort(Compare);
            for (int i = 0; i < raycastResults.Count; i++) { var r = raycastResults[i]; r.index = i; raycastResults[i] = r; }
        }

        // Higher sorting order first, then later in the hierarchy (drawn on top), then nearer, then the order found.
        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            int[] pa = a.hierarchyPath ?? new int[0], pb = b.hierarchyPath ?? new int[0];
            for (int i = 0; i < pa.Length && i < pb.Length; i++)
                if (pa[i] != pb[i]) return pb[i].CompareTo(pa[i]);
            if (pa.Length != pb.Length) return pb.Length.CompareTo(pa.Length);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }
    }
}
