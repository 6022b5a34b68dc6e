// Stand-in for UnityEngine.UI.GraphicRaycaster: hits the raycast-target Graphics of its own Canvas (not of nested
// canvases) whose screen rect contains the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Hits are appended in hierarchy order with no depth sort, whereas Unity's
        /// GraphicRaycaster sorts them by graphic depth.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            int order = canvas.effectiveSortingOrder;
            foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>())
            {
                if (!g.raycastTarget || g.canvas != canvas) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, null)) continue;
                if (!g.Raycast(eventData.position, null)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, distance = 0f, sortingOrder = order,
                    hierarchyPath = PathOf(g.transform),
                });
            }
        }

        static int[] PathOf(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path.ToArray();
        }
    }
}
