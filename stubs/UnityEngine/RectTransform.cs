// Stand-in for UnityEngine.RectTransform: a Transform laid out in its parent's rect by anchors, pivot, size delta
// and anchored position. The anchored position is stored; the local position is derived from it and the parent
// rect (a parent that is no RectTransform counts as the screen, (0, 0, Screen.width, Screen.height)).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 anchored = Vector2.zero, size = new Vector2(100f, 100f);
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0f, 0f, Screen.width, Screen.height);

        // The point of the parent rect the anchored position is measured from.
        Vector2 Reference()
        {
            var p = ParentRect;
            return new Vector2(p.x + p.width * (aMin.x + (aMax.x - aMin.x) * piv.x),
                p.y + p.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
        }

        internal override Vector3 GetLocal()
        {
            var r = Reference();
            return new Vector3(r.x + anchored.x, r.y + anchored.y, lpos.z);
        }

        internal override void SetLocal(Vector3 v)
        {
            var r = Reference();
            anchored = new Vector2(v.x - r.x, v.y - r.y);
            lpos = new Vector3(0f, 0f, v.z);
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r) { anchored = r.anchored; size = r.size; aMin = r.aMin; aMax = r.aMax; piv = r.piv; }
        }

        // Takes the place of a plain Transform on the same GameObject (AddComponent<RectTransform>()).
        internal void ReplaceOf(Transform old)
        {
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentT = this; children.Add(c); }
            lrot = old.lrot;
            lscale = old.lscale;
            SetLocal(old.lpos);
        }

        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchored.x, anchored.y, lpos.z);
            set { anchored = new Vector2(value.x, value.y); lpos = new Vector3(0f, 0f, value.z); }
        }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }

        public Rect rect
        {
            get
            {
                var p = ParentRect;
                float w = p.width * (aMax.x - aMin.x) + size.x, h = p.height * (aMax.y - aMin.y) + size.y;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
    }
}
