// The start's stand-in for the serialized references of a scene or prefab file: fills each null
// serialized field (public or [SerializeField]) of the project's components, as Unity's loading of
// the file would. A field whose type is a project component points at the one instance of it in
// the tree (none: it stays null); any other UnityEngine.Object field gets a new child named after
// the field carrying that type, or a blank placeholder asset (sprites, clips, materials). As in
// Unity, a null string is "", a null array or list is empty and a [Serializable] class gets an
// instance whose own fields are filled the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Filler
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // The namespaces of the stand-ins in stubs/ (and the global "bl_" HUD classes): their components are not the project's.
    static readonly string[] stubNamespaces = { "UnityEngine", "UnityStandardAssets", "MaterialUI", "PromoSDKApi", "ThirdPersonCover" };

    public static void Fill(params GameObject[] roots)
    {
        var done = new HashSet<Component>();
        while (true)
        {
            Component next = All(roots).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => IsProject(c.GetType()) && !done.Contains(c));
            if (next == null) return;
            done.Add(next);
            FillFields(next, next, roots);
        }
    }

    public static bool IsProject(Type type)
    {
        return typeof(MonoBehaviour).IsAssignableFrom(type) && !type.Name.StartsWith("bl_")
            && (type.Namespace == null || !stubNamespaces.Any(n => type.Namespace.StartsWith(n)));
    }

    static void FillFields(Component owner, object target, GameObject[] roots)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(target) != null)
                    continue;
                Type type = f.FieldType;
                if (typeof(UnityEngine.Object).IsAssignableFrom(type)) f.SetValue(target, Make(owner, f.Name, type, roots));
                else if (type == typeof(string)) f.SetValue(target, "");
                else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(type);
                    f.SetValue(target, value);
                    FillFields(owner, value, roots);
                }
            }
    }

    static IEnumerable<GameObject> All(GameObject[] roots)
    {
        foreach (GameObject root in roots)
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                yield return t.gameObject;
    }

    static UnityEngine.Object Make(Component owner, string name, Type type, GameObject[] roots)
    {
        if (typeof(Component).IsAssignableFrom(type) && IsProject(type))
            return All(roots).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        if (type == typeof(GameObject)) return Child(owner, name);
        if (type == typeof(Transform)) return Child(owner, name).transform;
        if (typeof(Component).IsAssignableFrom(type)) return Child(owner, name).AddComponent(type);
        if (type.IsAbstract) return null;
        var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }

    /// <summary>A new child; under a UI object it is a UI object too.</summary>
    public static GameObject Child(Component parent, string name)
    {
        var child = new GameObject(name);
        if (parent.transform is RectTransform) child.AddComponent<RectTransform>();
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
