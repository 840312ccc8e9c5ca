/*
 * Each frame shrinks this element by its vertical screen distance from a reference point projected
 * from half the screen height, in the same way MarketWeapon scales by horizontal distance. It also
 * tints the element.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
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
        parentPos = mainCanvas.position.y;
        rTransform = GetComponent<RectTransform>();

        originalX = this.transform.localPosition.x;
    }

    public void onClick()
    {

    }
    // Update is called once per frame
    void Update()
    {
        float height = Screen.height;
        float half = height / 2f;
        float middleHeight = camera.WorldToScreenPoint(new Vector3(0, half, 0)).y;

        var pos = camera.WorldToScreenPoint(this.transform.position);

        dif = Mathf.Abs(middleHeight - pos.y);

        size = dif / height / 20f;

        dif = Mathf.Clamp(size, 1f, 5f);

        Vector2 newScale = new Vector2(1 / dif, 1 / dif);

        this.transform.localScale = newScale;

        // Uses the unclamped size, so the tint moves toward blue while the distance is at most 20
        // screen heights and toward white beyond that. Each frame covers 70% of the remaining way.
        if (size <= 1)
        {

            GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(GetComponent<UnityEngine.UI.Image>().color, Color.blue, 0.7f);
        }
        else
        {

            GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(GetComponent<UnityEngine.UI.Image>().color, Color.white, 0.7f);
        }
    }
}
