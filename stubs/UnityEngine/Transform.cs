// Stand-in for UnityEngine.Transform: local position, rotation and scale, the parent/child tree with sibling
// order, and world pose computed through the parent chain. Enumerating a Transform yields its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos = Vector3.zero, lscale = Vector3.one;
        internal Quaternion lrot = Quaternion.identity;

        internal Transform() { }

        internal virtual Vector3 GetLocal() => lpos;
        internal virtual void SetLocal(Vector3 v) { lpos = v; }

        // Copies the local pose (and, for a RectTransform, the layout) of another transform.
        internal virtual void CopyFrom(Transform src) { lpos = src.lpos; lrot = src.lrot; lscale = src.lscale; }

        public Vector3 localPosition { get => GetLocal(); set => SetLocal(value); }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }

        public Vector3 position
        {
            get => parentT == null ? GetLocal() : parentT.TransformPoint(GetLocal());
            set => SetLocal(parentT == null ? value : parentT.InverseTransformPoint(value));
        }

        public Quaternion rotation
        {
            get => parentT == null ? lrot : parentT.rotation * lrot;
            set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// This stub multiplies the local scales axis by axis and ignores rotation, while Unity
        /// derives lossyScale from the world matrix, so the results differ under a rotated parent
        /// with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                var s = lscale;
                for (var p = parentT; p != null; p = p.parentT)
                    s = new Vector3(s.x * p.lscale.x, s.y * p.lscale.y, s.z * p.lscale.z);
                return s;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var w = lrot * new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z) + GetLocal();
            return parentT == null ? w : parentT.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(lrot) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - GetLocal());
            return new Vector3(Div(l.x, lscale.x), Div(l.y, lscale.y), Div(l.z, lscale.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>
        /// This stub has only a getter, while assigning Unity's parent property reparents the
        /// transform just as SetParent does.
        /// </summary>
        public Transform parent { get => parentT; }
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't make a transform a child of itself or its children"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasLive = Live;
            Link(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (Live != wasLive) StandIn.SyncTree(gameObject);
        }

        bool Live => gameObject.activeInHierarchy && !gameObject.IsAsset;

        // Moves this transform under p (last sibling) without touching the pose or sending messages.
        internal void Link(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex()
        {
            if (parentT != null) return parentT.children.IndexOf(this);
            int i = 0;
            foreach (var g in StandIn.objects)
            {
                if (g.tr == this) return i;
                if (g.tr.parentT == null && !g.destroyed) i++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root transform this stub returns without changing anything, while Unity
            // reorders the root objects of the scene.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
