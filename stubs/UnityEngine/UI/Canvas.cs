// Stand-in for UnityEngine's Canvas and CanvasGroup. A root Canvas covers the screen: like Unity it drives its
// RectTransform to the screen size (divided by scaleFactor).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private float m_ScaleFactor = 1f;

        /// <summary>
        /// This stub has only a getter, while Unity's Canvas.worldCamera can also be assigned.
        /// </summary>
        public Camera worldCamera { get { return m_Camera; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { if (value > 0) m_ScaleFactor = value; } }

        public bool isRootCanvas { get { return transform.parent == null || Nearest(transform.parent) == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Canvas c = this; c != null; c = c.transform.parent != null ? Nearest(c.transform.parent) : null) root = c;
                return root;
            }
        }

        // A nested canvas sorts with its parent's order unless it overrides sorting.
        internal int effectiveSortingOrder
        {
            get
            {
                if (overrideSorting || isRootCanvas) return sortingOrder;
                return Nearest(transform.parent).effectiveSortingOrder;
            }
        }

        internal static Canvas Nearest(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        void OnEnable() { DriveRootRect(); }
        void Update() { DriveRootRect(); }

        internal void DriveRootRect()
        {
            if (!isRootCanvas) return;
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
            var rt = (RectTransform)transform;
            float s = m_ScaleFactor;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
            if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            if (rt.localScale != new Vector3(s, s, s)) rt.localScale = new Vector3(s, s, s);
            var centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            if (rt.position != centre) rt.position = centre;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
