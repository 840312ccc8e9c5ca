/*
 * An aim button that sends an Aim request to MainController when pressed, and swaps between two
 * inspector sprites to show a highlighted state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AimController : Controller
{
    private const string RESOURCEROOTNAME = "gui/controls/aim";
    public Sprite highlightedSprite;
    public Sprite nonHighlightedSprite;

    protected override void Start()
    {
        base.Start();
        DebugLoadImage(RESOURCEROOTNAME);
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// This override is empty, so the call in Start does nothing and the sprites come from the two
    /// inspector fields.
    /// </summary>
    protected override void DebugLoadImage(string _resourceName)
    {
    }

    protected override void PointerAction(PointerEventData data)
    {
        MainController.instance.ControllerValueChange(MainController.ControllerType.Aim, null);
    }

    public override void SetHighLighted(bool _state)
    {
        // The choice is stored in normalSprite and reapplied through SetEnabled with the current
        // state.
        normalSprite = _state ? highlightedSprite : nonHighlightedSprite;
        SetEnabled(enabledState);
    }

    public override void SetEnabled(bool _state)
    {
        base.SetEnabled(_state);
        // Assigned after the base call, so the image ends up showing normalSprite whatever the
        // base call set.
        cachedImageComponent.sprite = normalSprite;
    }
}
