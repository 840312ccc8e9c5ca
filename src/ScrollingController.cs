using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Hosts a UIVerticalScroller added at runtime and drives its Start and Update from here.
/// </summary>
public class ScrollingController : MonoBehaviour
{
    UIVerticalScroller menuVerticalScroller;
    public RectTransform menuScrollingPanel;

    public GameObject[] buttonPrefab; //Prefab 1 per element
    public RectTransform menuCenter;

    public Color normalColor; // Color change, optional
    public Color HighlightedColor; // Color change, optional

    public float minScale;
    public float maxScale;
    
    void Awake()
    {
        // initialize must run before Start. All inspector fields are passed here, so they must be
        // assigned before Awake.
        menuVerticalScroller = gameObject.AddComponent<UIVerticalScroller>();
        menuVerticalScroller.initialize(menuScrollingPanel, buttonPrefab, menuCenter, normalColor, HighlightedColor, minScale, maxScale);
        menuVerticalScroller.Start();
    }

    void Update()
    {
        //This is essential for the script to track the scrolling/active button
        menuVerticalScroller.Update();
    }
}
