// Stand-in for UnityEngine.EventSystems' event data: BaseEventData, PointerEventData and RaycastResult.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        internal GameObject lastPress;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int depth;
        public int sortingOrder;
        public Vector2 screenPosition;
        internal int[] hierarchyPath; // sibling indices from the root down: later in this order = drawn on top

        public bool isValid { get { return module != null && gameObject != null; } }
    }
}
