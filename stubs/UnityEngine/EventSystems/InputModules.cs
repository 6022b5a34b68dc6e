// Stand-in for UnityEngine.EventSystems' input modules: StandaloneInputModule turns the mouse (Input) into pointer
// enter/exit, down, up, click and drag events on what the event system's raycast hits.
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
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null) return;
            Vector2 pos = Input.mousePosition;
            if (!m_PointerData.TryGetValue(kMouseLeftId, out var data))
                m_PointerData[kMouseLeftId] = data = new PointerEventData(es) { pointerId = kMouseLeftId, position = pos };
            data.button = PointerEventData.InputButton.Left;
            data.delta = pos - data.position;
            data.position = pos;
            es.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = m_RaycastResultCache.Count > 0 ? m_RaycastResultCache[0] : default;
            m_RaycastResultCache.Clear();
            GameObject over = data.pointerCurrentRaycast.gameObject;

            if (Input.GetMouseButtonDown(0))
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.pressPosition = pos;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                HandlePointerExitAndEnter(data, over);
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
                if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                float now = Time.unscaledTime;
                data.clickCount = press == data.lastPress && now - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
                data.clickTime = now;
                data.lastPress = press;
                data.pointerPress = press;
                data.rawPointerPress = over;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            }

            bool released = Input.GetMouseButtonUp(0);
            if (!released && data.pointerDrag != null && Input.GetMouseButton(0))
            {
                float threshold = es.pixelDragThreshold;
                if (!data.dragging && (pos - data.pressPosition).sqrMagnitude >= threshold * threshold)
                {
                    data.dragging = true;
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    if (data.pointerPress != data.pointerDrag)
                    {
                        // A drag that another object handles cancels the press.
                        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                        data.eligibleForClick = false;
                        data.pointerPress = null;
                        data.rawPointerPress = null;
                    }
                }
                if (data.dragging && data.delta != Vector2.zero) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }

            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                if (data.pointerDrag != null && data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                data.pointerDrag = null;
                data.dragging = false;
            }

            HandlePointerExitAndEnter(data, over);
        }
    }
}
