/*
 * Hide button: a press asks MainController to make the player hide. It shows its state by turning
 * its Image on or off rather than by fading. It swaps to an "active" sprite when highlighted and
 * back to the default otherwise, and stays hidden while the player's controller reports hiding as
 * impossible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HideController : Controller
{

    private const string RESOURCEROOTNAME = "gui/controls/hide";
    private bool highlightState = false;
    public Sprite highlightedSprite;
    public Sprite nonHighlightedSprite;

    private void Start()
    {
        DebugLoadImage(RESOURCEROOTNAME);
        highlightState = false;
        ChangeTexture();

    }


    private void OnEnable()
    {
    }


    void Update()
    {

    }


    public override void SetEnabled(bool _state)
    {
        try
        {
            // Any failure reading the player, such as no player yet, falls back to the requested
            // state.
            enabledState = MainController.instance.GetPlayerController().possibleHiding == PlayerCharacterController.HideState.Impossible ? false : _state;
        }
        catch { enabledState = _state; }
        var imageComp = GetComponent<Image>();
        imageComp.sprite = normalSprite;
        if (enabledState)
        {
            imageComp.enabled = true;
        }
        else
        {
            imageComp.enabled = false;
        }
    }

    protected override void PointerAction(PointerEventData data)
    {
        MainController.instance.ControllerValueChange(MainController.ControllerType.Hide, null);
    }

    public override void SetHighLighted(bool _state)
    {
        highlightState = _state;
        ChangeTexture();
    }


    protected override void DebugLoadImage(string _resourceName)
    {
        base.DebugLoadImage(_resourceName);


        // The highlighted sprite comes from the resource under the button's root plus /active; the
        // plain one is whatever normalSprite holds at this point.
        var responseActive = ResourceManager.instance.GetResource(RESOURCEROOTNAME + "/active", null);
        highlightedSprite = GetSpriteFromResourceResponse(responseActive);
        nonHighlightedSprite = normalSprite;  //< это наша , под дефолтный стиль

    }


    private void ChangeTexture()
    {
        // SetEnabled then applies the chosen sprite.
        normalSprite = highlightState ? highlightedSprite : nonHighlightedSprite;

        SetEnabled(enabledState);
    }


}
