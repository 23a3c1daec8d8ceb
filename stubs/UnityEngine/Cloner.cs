// Stand-in for the engine's Instantiate: clones a whole hierarchy with its components' serialized field
// values; references that point inside the original point at the matching part of the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }
            var sourceRoot = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var cloneRoot = CloneTree(sourceRoot, map);
            cloneRoot.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            var ct = cloneRoot.transform;
            if (parent != null) ct.SetParent(parent, false);
            if (position.HasValue) ct.position = position.Value;
            if (rotation.HasValue) ct.rotation = rotation.Value;
            if (cloneRoot.activeInHierarchy)
                foreach (var c in cloneRoot.GetComponentsInChildren<Component>(false)) Engine.Awaken(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go._activeSelf = src.activeSelf;
            map[src] = go;
            var st = src.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.name = c.name;
                copy._gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly object Skip = new object();

        /// <summary>The serialized fields: public or [SerializeField] ones, and the stand-ins' own state.</summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                   && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Object).Assembly))
                        yield return f;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null string, array, list or serializable-class field stays null in the clone
                // here, while Unity's serializer keeps no such nulls and gives an empty string, an
                // empty array or list, or a new instance.
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // Unity does not serialize plain delegate fields, so its clone keeps what its own
                // constructor set; this stub copies each listener and points those on cloned
                // objects at their copies.
                case Delegate d: return Rebind(d, map);
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var c = CopyValue(a.GetValue(i), map); copy.SetValue(c == Skip ? null : c, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CopyValue(e, map); copy.Add(c == Skip ? null : c); }
                return copy;
            }
            if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(t);
                CopyFields(v, copy, map);
                return copy;
            }
            // Not serialized by the engine (dictionaries and the like): the clone keeps its own.
            return Skip;
        }

        /// <summary>A listener on an object inside the clone is pointed at the clone's object.</summary>
        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part;
                if (p.Target is Object o && map.TryGetValue(o, out var m))
                    p = Delegate.CreateDelegate(p.GetType(), m, p.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
