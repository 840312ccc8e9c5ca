/*
 * Floating movement joystick. A press shows the body and moves it under the finger. A drag turns
 * the finger's offset from the body center into a vector clamped to the unit circle and moves the
 * knob to match. Release centers the knob, hides the body and zeroes the vector. Update sends the
 * vector to MainController every frame while it is nonzero and once more when it drops to zero, so
 * the player stops on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoysticController : Controller
{
    bool pointerDown = false;
    RectTransform joystickBody;
    RectTransform joystickButton;
    RectTransform joystickAfreaRectTransform;
    CanvasScaler canvasScaler;
    Vector2 normalizedJoysticPosition = Vector2.zero;
    Vector2 lastNormalizedJoysticPosition = Vector2.zero;

    void Start()
    {
        InitJoysticBodyTransforms();
        // Expects a scene object named InGameCanvas with a CanvasScaler, and children JoysticBody
        // and JoysticButton below this object.
        canvasScaler = GameObject.Find("InGameCanvas").GetComponent<CanvasScaler>();
    }

    // Update is called once per frame
    void Update()
    {
        if (normalizedJoysticPosition.magnitude > 0)
        {
            MainController.instance.ControllerValueChange(MainController.ControllerType.JoysticPosition, normalizedJoysticPosition);
            lastNormalizedJoysticPosition = normalizedJoysticPosition;
        }
        else if (normalizedJoysticPosition != lastNormalizedJoysticPosition)
        {
            // Runs once after release: the zero vector differs from the last one sent, is sent,
            // and then matches.
            lastNormalizedJoysticPosition = normalizedJoysticPosition;
            MainController.instance.ControllerValueChange(MainController.ControllerType.JoysticPosition, normalizedJoysticPosition);
        }
    }


    private void OnEnable()
    {
        //temporary code to disable joystick when eneblig scope
        try
        {
            RootCharacterController plController = MainProcessLogic.GetPlayer(false).GetComponent<RootCharacterController>();
            if (plController.playerAiming)
                gameObject.SetActive(false);
        }
        catch { }
    }


    void InitJoysticBodyTransforms()
    {
        joystickAfreaRectTransform = GetComponent<RectTransform>();
        joystickBody = joystickAfreaRectTransform.Find("JoysticBody") as RectTransform;
        joystickButton = joystickBody.Find("JoysticButton") as RectTransform;
    }

    public override void OnPointerDown(PointerEventData data)
    {
        TurnJoysticBody(true);
        MoveJoysticBodyToPosition(data);
        pointerDown = true;
    }
    public override void OnPointerUp(PointerEventData data)
    {
        joystickButton.SetPositionOfPivot(new Vector2(0, 0));
        normalizedJoysticPosition = Vector2.zero;
        TurnJoysticBody(false);
        pointerDown = false;
    }

    public void TurnJoysticBody(bool _value)
    {
        joystickBody.gameObject.SetActive(_value);
    }

    public override void OnDrag(PointerEventData data)
    {
        // A drag that arrives without a recorded press starts one first.
        if (!pointerDown)
            OnPointerDown(data);
        Vector2 _posRelative = GetRelativePosFromScreenPos(joystickBody, data.position) - new Vector2(joystickBody.rect.width / 2, joystickBody.rect.height / 2);


        // The offset is divided by the body's half size and clamped to length 1; in a 200-wide
        // body a finger 50 right of center gives x = 0.5, and 300 right is cut to 1.
        normalizedJoysticPosition = Vector2.ClampMagnitude(new Vector2(_posRelative.x / (joystickBody.rect.width / 2), _posRelative.y / (joystickBody.rect.height / 2)), 1);
        joystickButton.SetPositionOfPivot(new Vector2(normalizedJoysticPosition.x * joystickButton.rect.width, normalizedJoysticPosition.y * joystickButton.rect.height));
    }
    void MoveJoysticBodyToPosition(PointerEventData _data)
    {
        Vector2 pos = GetRelativePosFromScreenPos(joystickAfreaRectTransform, _data.position);
        // The touch position is taken relative to the area's center before it goes to
        // SetPositionOfPivot.
        Vector2 newPanelPos = new Vector2(pos.x - (joystickAfreaRectTransform.rect.width / 2), pos.y - (joystickAfreaRectTransform.rect.height / 2));
        joystickBody.SetPositionOfPivot(newPanelPos);
    }

    Vector2 GetRelativePositionFromWorldToLocal(RectTransform _transform)
    {
        Vector3[] corners = new Vector3[4];
        _transform.GetWorldCorners(corners);
        Vector2 pos = corners[0].Vector3to2() + new Vector2(_transform.rect.width / 2, _transform.rect.height / 2);
        return pos;
    }


    protected Vector2 ConvertScreenPosToCanvasPos(Vector2 _pointerPosition)
    {
        return ConvertScreenPosToCanvasPos(canvasScaler, _pointerPosition);
    }


    public override void SetActive(bool _state)
    {
        gameObject.SetActive(_state);
        SetEnabled(_state);
        // OnPointerUp ignores its argument, so null works here; it resets the knob, the vector and
        // the body.
        OnPointerUp(null);
    }


    public override void SetEnabled(bool _state)
    {
        enabledState = _state;
    }
}
