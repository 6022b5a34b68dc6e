// Stand-in for the copying Unity's serializer does in Instantiate: the whole GameObject tree is rebuilt with new
// component instances (constructors run), serialised fields copied, arrays/lists/[Serializable] values copied
// deeply, and references to objects inside the copied tree pointing at the copies. Fields of Unity's own types
// (the stand-ins in UnityEngine.*) are copied whatever their access level; script fields when public or
// [SerializeField]. Other objects (ScriptableObject, Material, ...) are copied on their own the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.Wake(so);
                return copy;
            }
            var root = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            root.name = src.name + "(Clone)";
            var t = root.tr;
            t.Link(parent);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (stays)
            {
                t.position = src.tr.position;
                t.rotation = src.tr.rotation;
                var ws = src.tr.lossyScale;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                t.localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            StandIn.SyncTree(root);
            return map[original];
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.tr is RectTransform, false)
                { tag = src.tag, layer = src.layer, isStatic = src.isStatic, selfActive = src.selfActive };
            map[src] = g;
            g.tr.CopyFrom(src.tr);
            map[src.tr] = g.tr;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)New(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.tr.children) CopyTree(child.gameObject, map).tr.Link(g.tr);
            return g;
        }

        static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                return Activator.CreateInstance(t, true);
            var o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo) uo.id = Object.NewId();
            return o;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null in the copy here, while Unity's serializer cannot store null in a
            // field of a [Serializable] class type, so after Instantiate such a field holds a new
            // default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && Plain(t))) return v;
            if (depth > 10) return t.IsValueType ? v : null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in list) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // The fields Unity would serialise. Engine (stand-in) types keep all their state, any access level.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var b = type; b != null && b != typeof(object) && b != typeof(ValueType) && b != typeof(Object) && b != typeof(Component)
                 && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType)) continue;
                    if (Engine(b) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            if (Engine(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        // Unity's own types (stand-ins in UnityEngine.*): their whole state is copied, as Unity copies native data.
        static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");

        static bool Element(Type t) => !t.IsArray && !IsList(t) && Serializable(t);

        // A struct with no references inside: copying the value is a deep copy.
        static bool Plain(Type t)
        {
            if (plainCache.TryGetValue(t, out var p)) return p;
            plainCache[t] = true;
            p = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!(f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || (f.FieldType.IsValueType && Plain(f.FieldType))))
                    p = false;
            return plainCache[t] = p;
        }
    }
}
