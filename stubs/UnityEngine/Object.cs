// Stand-in for UnityEngine.Object: the base of every engine object. Destroyed objects compare equal to null
// and convert to false; Instantiate, Destroy, DontDestroyOnLoad and the FindObjectsOfType look-ups live here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = NewId();
        internal static int NewId() => ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Instantiate(original, parent, stays, pos, rot);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) StandIn.pendingDestroys.Add((obj, Time.timeD + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object is accepted here and its root is kept, unlike Unity, which only warns and
            // keeps nothing for a GameObject that is not a root.
            if (Alive(go)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

        // Scene objects only (no assets), on active GameObjects, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            // Results come in creation order here, while Unity promises no order.
            var found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (var g in StandIn.objects)
                    if (!g.destroyed && !g.IsAsset && g.activeInHierarchy) found.Add(g);
            }
            else
            {
                foreach (var c in StandIn.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
