// Stand-in for UnityEngine.EventSystems' input modules: StandaloneInputModule turns the mouse (Input) into pointer
// enter/exit, down, up and click events on what the event system's raycast hits.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        // Exits the old hovered object and its parents up to the first one shared with the new, then enters the new ones.
        protected void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            GameObject old = data.pointerEnter;
            if (old == newEnterTarget) return;
            Transform common = null;
            if (old != null && newEnterTarget != null)
                for (Transform t = newEnterTarget.transform; t != null && common == null; t = t.parent)
                    if (old.transform.IsChildOf(t)) common = t;
            if (old != null)
                for (Transform t = old.transform; t != null && t != common; t = t.parent)
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
                for (Transform t = newEnterTarget.transform; t != null && t != common; t = t.parent)
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetLastPointerEventData(int id)
        {
            m_PointerData.TryGetValue(id, out var data);
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Only mouse button 0 is read in this stub, unlike Unity's StandaloneInputModule, which
        /// also handles touch, drag, scroll, selection updates and submit and cancel navigation.
        /// </summary>
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null) return;
            Vector2 pos = Input.mousePosition;
            if (!m_PointerData.TryGetValue(kMouseLeftId, out var data))
                m_PointerData[kMouseLeftId] = data = new PointerEventData(es) { position = pos };
            data.position = pos;
            es.RaycastAll(data, m_RaycastResultCache);
            // The first result is taken even if it has no GameObject, where Unity's
            // FindFirstRaycast skips such results.
            data.pointerCurrentRaycast = m_RaycastResultCache.Count > 0 ? m_RaycastResultCache[0] : default;
            m_RaycastResultCache.Clear();
            GameObject over = data.pointerCurrentRaycast.gameObject;

            if (Input.GetMouseButtonDown(0))
            {
                HandlePointerExitAndEnter(data, over);
                // Unlike Unity, the press here sets no click count, click time or raw press object
                // and changes no selection.
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
                if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                data.pointerPress = press;
            }

            bool released = Input.GetMouseButtonUp(0);
            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (data.pointerPress != null && data.pointerPress == clickHandler)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                data.pointerPress = null;
            }

            HandlePointerExitAndEnter(data, over);
        }
    }
}
