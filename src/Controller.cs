/*
 * Base for the on-screen controls. A press stores the pointer and, for one-shot buttons, calls
 * PointerAction at once; with continiousPress set, FixedUpdate calls it every physics step until
 * release. Update fades the Image between its start color and a faded copy as the enabled state
 * changes. Helpers map pointer positions into rect or canvas units and build sprites from resource
 * responses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Controller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    protected float activeStatePosition = 1;

    private Image _cachedImageComponent;
    protected Image cachedImageComponent
    {
        get
        {
            if (_cachedImageComponent == null)
                _cachedImageComponent = GetComponent<Image>();
            return _cachedImageComponent;
        }
    }
    protected Color disabledColor;
    protected Color startColor;

    public Sprite normalSprite;
    public Sprite pressed;

    private PointerEventData pointerData = null;

    public bool continiousPress = false;

    protected string resourceRootName = null;



    protected virtual void Start()
    {

        startColor = cachedImageComponent.color;

        // Same color at alpha 0.2, the look of a disabled control.
        disabledColor = new Color(cachedImageComponent.color.r, cachedImageComponent.color.g,cachedImageComponent.color.b, 0.2f);
    }

    private void FixedUpdate()
    {
        // Repeats only while the press lasts, the control is enabled and continuous mode is on.
        if (pointerData != null && continiousPress && enabledState)
        {
            PointerAction(pointerData);
        }
    }
    protected bool enabledState = true;

    public virtual void SetEnabled(bool _state)
    {
        enabledState = _state;
    }

    public virtual void SetActive(bool _state)
    {

    }


    public virtual bool GetEnabled()
    {
        return enabledState;
    }

    virtual protected void PointerAction(PointerEventData data)
    {
    }

    public virtual void OnPointerDown(PointerEventData data)
    {
        if (enabledState)
        {
            pointerData = data;
            if (!continiousPress)
                PointerAction(data);
        }
    }

    public virtual void OnPointerUp(PointerEventData data)
    {
        pointerData = null;
    }

    public virtual void OnDrag(PointerEventData data)
    {

    }


    public virtual void OnBeginDrag(PointerEventData data)
    {

    }






    protected virtual void Update()
    {
        float _sign = enabledState ? 1 : -1;
        // Moves 2 units per second toward 1 when enabled or 0 when disabled, so a full fade takes
        // half a second.
        this.activeStatePosition += Mathf.Sign(_sign) * Time.deltaTime * 2;
        activeStatePosition = Mathf.Clamp(activeStatePosition, 0, 1);

        cachedImageComponent.color = Color.Lerp(disabledColor, startColor, activeStatePosition);


    }

    protected Vector2 GetRelativePosFromScreenPos(RectTransform _rectTransform, Vector2 _pos)
    {
        Vector3[] corners = new Vector3[4];
        _rectTransform.GetWorldCorners(corners);
        // Corner 0 is the rect's bottom-left, 1 top-left and 2 top-right; the pointer's offset
        // from the bottom-left is scaled from world span to rect size, so with a world span of
        // 400, a rect 200 wide and a point 100 to the right, x = 50.
        Vector2 relativePos = _pos - corners[0].Vector3to2();
        float m_width = (corners[2] - corners[1]).x;
        float m_height = (corners[1] - corners[0]).y;
        Vector2 normalizedPosition =
            new Vector2(relativePos.x / m_width * _rectTransform.rect.width,
                relativePos.y / m_height * _rectTransform.rect.height);
        return normalizedPosition;
    }


    protected Vector2 ConvertScreenPosToCanvasPos(CanvasScaler canvasScaler, Vector2 _pointerPosition)
    {
        // Scales screen pixels to the CanvasScaler reference resolution: x 960 on a 1920 screen
        // with a 1280 reference gives 640.
        var canvasX = _pointerPosition.x / Screen.width * canvasScaler.referenceResolution.x;

        var canvasY = _pointerPosition.y / Screen.height * canvasScaler.referenceResolution.y;

        return new Vector2(canvasX, canvasY);
    }

    public virtual void LoadMySprites(bool _overwrite)
    {
        // With true it only reapplies the current enabled state, so overrides of SetEnabled can
        // refresh their look.
        if (!_overwrite)
            return;

        SetEnabled(enabledState);
    }

    protected Sprite GetSpriteFromResourceResponse(ResourceManager.ItemResponse response)
    {
        Texture2D txtr;
        Sprite spritePic;
        // A texture is wrapped in a sprite covering the whole image with a centered pivot at 100
        // pixels per unit; other data is taken as a Sprite, null if it is not one.
        if (response.resourceType == typeof(Texture2D))
        {

            txtr = response.data.GetObject() as Texture2D;
            spritePic = Sprite.Create(txtr, new Rect(0, 0, txtr.width, txtr.height), new Vector2(.5f, .5f), 100.0f);
        }
        else
        {

            spritePic = response.data.GetObject() as Sprite;
        }

        return spritePic;
    }

    protected virtual void DebugLoadImage(string _resourceName)
    {
        // Keeps the root name for subclasses, then refreshes through LoadMySprites.
        resourceRootName = _resourceName;
        LoadMySprites(true);

    }

    public virtual void SetHighLighted(bool _state)
    {
    }


    public virtual void ChangeIconStyle(string _weaponName) { }

}
