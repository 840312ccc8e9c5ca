/*
 * Each frame shrinks this element by its horizontal screen distance from a reference point. That
 * point is found by projecting half the screen width as a world x coordinate.
 */
using UnityEngine;

public class MarketWeapon : MonoBehaviour
{

    public RectTransform mainCanvas;
    public RectTransform rTransform;

    private float pos;
    private float parentPos;

    private float size;
    private float dif;
    private float originalX;

    public float distanceOffset = 15f;

    private Camera camera;

    public void Start()
    {
        camera = Camera.main;

        mainCanvas = this.gameObject.GetComponentInParent<RectTransform>();
        parentPos = mainCanvas.position.x;
        rTransform = GetComponent<RectTransform>();

        originalX = this.transform.localPosition.x;
    }

    public void onClick()
    {

    }
    // Update is called once per frame
    void Update()
    {
        float width = Screen.width;
        float half = width / 2f;
        float middleX = camera.WorldToScreenPoint(new Vector3(half, 0, 0)).x;

        var pos = camera.WorldToScreenPoint(this.transform.position);

        dif = Mathf.Abs(middleX - pos.x);

        // The scale is 1 over the size clamped to [1, 5]. On a 1000-pixel screen a distance of
        // 40000 gives 2 and a scale of 0.5, while any distance up to 20000 leaves the scale at 1.
        size = dif / width / 20f;

        dif = Mathf.Clamp(size, 1f, 5f);

        Vector2 newScale = new Vector2(1 / dif, 1 / dif);

        this.transform.localScale = newScale;
    }
}
