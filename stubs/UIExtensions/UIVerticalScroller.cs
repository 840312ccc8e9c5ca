// Stand-in for UnityEngine.UI.Extensions.UIVerticalScroller (the UI Extensions package is not here):
// a vertical menu list; each Update the element nearest to the centre marker (vertical distance in
// world space) is focused and tinted highlightedColor, the others normalColor, and every element is
// scaled from maxScale at the centre down to minScale at one element height away or more.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class UIVerticalScroller : MonoBehaviour
    {
        RectTransform scrollingPanel;
        GameObject[] arrayOfElements;
        RectTransform center;
        Color normalColor, highlightedColor;
        float minScale, maxScale;
        GameObject[] elements = new GameObject[0];
        GameObject focused;

        public void initialize(RectTransform scrollingPanel, GameObject[] arrayOfElements, RectTransform center, Color normalColor, Color highlightedColor, float minScale, float maxScale)
        {
            this.scrollingPanel = scrollingPanel;
            this.arrayOfElements = arrayOfElements;
            this.center = center;
            this.normalColor = normalColor;
            this.highlightedColor = highlightedColor;
            this.minScale = minScale;
            this.maxScale = maxScale;
        }

        // The elements are the given ones, or the panel's children when none are given.
        public void Start()
        {
            if (arrayOfElements != null && arrayOfElements.Length > 0) { elements = arrayOfElements; return; }
            var children = new List<GameObject>();
            if (scrollingPanel != null) foreach (Transform child in scrollingPanel) children.Add(child.gameObject);
            elements = children.ToArray();
        }

        public void Update()
        {
            if (center == null) return;
            float centerY = center.position.y;
            focused = null;
            float nearest = float.MaxValue;
            foreach (GameObject e in elements)
            {
                if (e == null || !e.activeInHierarchy) continue;
                float distance = Mathf.Abs(e.transform.position.y - centerY);
                float scale = Mathf.Lerp(maxScale, minScale, distance / WorldHeight(e.transform));
                e.transform.localScale = new Vector3(scale, scale, 1f);
                if (distance < nearest) { nearest = distance; focused = e; }
            }
            foreach (GameObject e in elements)
                if (e != null && e.activeInHierarchy) Tint(e, e == focused ? highlightedColor : normalColor);
        }

        // An element's height in world units, leaving out its own scale (which this sets).
        static float WorldHeight(Transform t)
        {
            var rt = t as RectTransform;
            float height = rt != null ? rt.rect.height : 1f;
            if (t.parent != null) height *= t.parent.lossyScale.y;
            return height > 0f ? height : 1f;
        }

        static void Tint(GameObject e, Color color)
        {
            Graphic graphic = e.GetComponent<Image>();
            if (graphic == null) graphic = e.GetComponentInChildren<Text>();
            if (graphic != null) graphic.color = color;
        }
    }
}
