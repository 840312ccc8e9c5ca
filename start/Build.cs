// Small helpers for the scene and prefab builders (the start's stand-in for scene files).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>A UI object (RectTransform) under the parent, carrying the components.</summary>
    public static GameObject UI(Component parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static GameObject UI(GameObject parent, string name, params Type[] components)
    {
        return UI(parent != null ? parent.transform : null, name, components);
    }

    /// <summary>An object of the world (plain Transform) under the parent.</summary>
    public static GameObject Go(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A button whose tap calls the handler, as a scene wires it.</summary>
    public static Button Button(GameObject parent, string name, UnityAction onClick)
    {
        Button button = UI(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Text Text(GameObject parent, string name, string text = "")
    {
        Text t = UI(parent, name, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    public static Slider Slider(GameObject parent, string name, float min, float max, bool wholeNumbers)
    {
        Slider s = UI(parent, name, typeof(Slider)).GetComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.wholeNumbers = wholeNumbers;
        return s;
    }

    /// <summary>A scroll view of snapping pages (HorizontalScrollSnap) under the parent; returns its content.</summary>
    public static GameObject SnapScroll(GameObject parent, params Type[] more)
    {
        GameObject scroll = UI(parent, "ScrollView", new[] { typeof(ScrollRect), typeof(HorizontalScrollSnap) }.Concat(more).ToArray());
        GameObject content = UI(scroll, "Content");
        var contentRect = (RectTransform)content.transform;
        contentRect.anchorMin = Vector2.zero;
        contentRect.anchorMax = Vector2.one;
        contentRect.sizeDelta = Vector2.zero;
        scroll.GetComponent<ScrollRect>().content = contentRect;
        var snap = scroll.GetComponent<HorizontalScrollSnap>();
        snap.gameObject = scroll;
        snap.returnSpeed = 10;
        return content;
    }

    /// <summary>A modal window with its hidden panel: question, icon and three buttons (named as given).</summary>
    public static T Window<T>(GameObject canvas, string name, string button1 = "Button1", string button2 = "Button2", string button3 = "Button3") where T : ModalWindow
    {
        T window = UI(canvas, name, typeof(T)).GetComponent<T>();
        window.modalPanelObject = Inactive(UI(window.gameObject, "Panel"));
        window.question = Text(window.modalPanelObject, "Question");
        window.iconImage = Inactive(UI(window.modalPanelObject, "Icon", typeof(Image))).GetComponent<Image>();
        window.button1 = Button(window.modalPanelObject, button1, null);
        window.button2 = Button(window.modalPanelObject, button2, null);
        window.button3 = Button(window.modalPanelObject, button3, null);
        return window;
    }

    /// <summary>Gives the object the component unless it has one.</summary>
    public static T Ensure<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }
}
