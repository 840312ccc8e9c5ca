// Stand-in for Unity's Instantiate (Unity is not here): copies a GameObject tree with its
// components and their serialized fields (public or [SerializeField]); references to objects inside
// the copied tree are pointed at the copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";

            SceneData scene = parent != null ? parent.go.owner : EngineLoop.SceneForNewObject();
            EngineLoop.SetOwner(clone, scene);
            Transform t = clone.transformRef;
            if (parent != null)
            {
                parent.children.Add(t);
                t.parentRef = parent;
                if (worldStays && position == null) { t.position = source.transformRef.position; t.rotation = source.transformRef.rotation; }
            }
            else scene?.roots.Add(clone);
            if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
            EngineLoop.Activated(clone);
            return map[original] as Object;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
            map[source] = go;
            foreach (Component c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            if (parent != null) { go.transformRef.parentRef = parent; parent.children.Add(go.transformRef); }
            foreach (Transform child in source.transformRef.children) CopyTree(child.go, go.transformRef, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Serialized(f)) continue;
                    object value = CloneValue(f.GetValue(from), map);
                    if (value != Skip) f.SetValue(to, value);
                }
        }

        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral
                && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null array,
            // list or [Serializable] class field a new empty value.
            if (value == null) return null;
            Type type = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            // Every struct is copied whole here, while Unity copies only struct types it can
            // serialize and leaves the others at their default.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (Delegate d in ev.calls)
                    copy.calls.Add(d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
                return copy;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Element(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(Element(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IDictionary))
            {
                object copy = type.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }

        static object Element(object item, Dictionary<object, object> map)
        {
            object v = CloneValue(item, map);
            return v == Skip ? item : v;
        }
    }
}
