/*
 * A screen control that does two jobs. Dragging turns the camera by how far the pointer moved, as
 * a fraction of the screen size. Holding it fires the weapon once per frame while enabledState is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionController : Controller
{

    private const string RESOURCEROOTNAME = "gui/controls/action";
    /// <summary>
    /// Holds the last pointer position seen. Each drag measures from here and then moves it
    /// forward, so every report is a per-event delta.
    /// </summary>
    private Vector2 startPos;
    private bool pointerDown;
    private int touchID;
    private PointerEventData pointerData;

    public override void OnDrag(PointerEventData data)
    {
        // A drag that arrives without a press is treated as the press, so its first delta is zero.
        if (!pointerDown)
        {
            OnPointerDown(data);
        }
        // Only the touch that pressed the control turns the camera; other touches crossing it are
        // ignored.
        if (data.pointerId != touchID)
            return;
        float w = Screen.width;
        float h = Screen.height;
        Vector2 res = data.position - startPos;
        // For example, a 54 px move right on a 1080 px wide screen sends (0.05, 0).
        res = new Vector2(res.x / w, res.y / h);
        MainController.instance.ControllerValueChange(MainController.ControllerType.CameraRotation, res);

        startPos = data.position;
    }

    protected override void Update()
    {

        base.Update();
    }

    public override void OnPointerDown(PointerEventData data)
    {
        startPos = data.position;
        pointerDown = true;
        touchID = data.pointerId;
    }

    public override void OnPointerUp(PointerEventData data)
    {
        pointerDown = false;
    }

    protected override void Start()
    {
        DebugLoadImage(RESOURCEROOTNAME);

        base.Start();
    }

    void LateUpdate()
    {
        // Fires every frame while held, so the fire rate follows the frame rate.
        if (pointerDown && enabledState)
        {
            PointerAction(pointerData);
        }
    }

    protected override void PointerAction(PointerEventData data)
    {
        MainController.instance.ControllerValueChange(MainController.ControllerType.ShootWeapon, null);
    }

    private void OnSceneLoaded(UnityEngine.SceneManagement.Scene _scene, UnityEngine.SceneManagement.LoadSceneMode _mode)
    {
        pointerDown = false;
    }

    /// <summary>
    /// Only the flag changes, so SetEnabled(false) stops firing without releasing the press.
    /// </summary>
    public override void SetEnabled(bool _state)
    {
        enabledState = _state;
    }
}
