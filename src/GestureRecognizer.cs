/*
 * Turns two-finger pinches into orthographic zoom for the map camera, and takes the zoom-out limit
 * from the size of the MapPlane object. Each frame, Update measures how much the finger distance
 * changed and raises onPinchGesture with that change as a fraction of screen width. OnEnable
 * subscribes OnPinchGesture to the event and computes the limit. PinchEmulate lets other code
 * raise the same event without touches.
 */
using System;
using UnityEngine;

/// <summary>
/// Pinch zoom for the big map camera. It changes orthographicSize and clamps it between
/// -CameraOrthosize.max and -CameraOrthosize.min, the bounds being stored negated.
/// </summary>
public class GestureRecognizer : MonoBehaviour
{
    private Vector3 _lastFrameMousePosition;
    private float _lastFramePinchDistance;
    private float _screenToWorldCoefficient;
    private bool _isPanning;
    /// <summary>
    /// Starts with an empty handler, so invoking it with no other subscribers does nothing.
    /// </summary>
    public Action<float> onPinchGesture = delegate(float f)
	{
    };
    public MinMax CameraOrthosize = new MinMax(-15f, -35f);
    private Camera bigMapCamera;
    private RectTransform debugPlaneTransform;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        this.bigMapCamera = base.GetComponent<Camera>();
        // Paired with the removal in OnDisable, so repeated enables do not stack duplicate
        // handlers.
        this.onPinchGesture += new Action<float>(this.OnPinchGesture);
        this.CalcuclateMinMax();
    }

    private void OnDisable()
    {
        this.onPinchGesture -= new Action<float>(this.OnPinchGesture);
    }

    public void RecalcRealWorldDistance()
    {
        Vector3 screenWidthInWorld = this.bigMapCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, this.bigMapCamera.nearClipPlane)) - this.bigMapCamera.ScreenToWorldPoint(new Vector3(0f, 0f, this.bigMapCamera.nearClipPlane));
        // World units per screen pixel across the camera's width at the near plane.
        this._screenToWorldCoefficient = screenWidthInWorld.magnitude / Screen.width;
    }

    public void PinchEmulate(float value)
    {
        this.onPinchGesture(value);
    }

    public void OnPinchGesture(float distance)
    {
        float orthographicSize;
        // A negative value zooms out by multiplying the size, and a positive one zooms in by
        // dividing it, so opposite pinches of equal size cancel. Size 20 with 0.25 gives 16, and
        // 16 with -0.25 gives 20.
        if (distance < 0f)
        {
            orthographicSize = this.bigMapCamera.orthographicSize * (1f + Mathf.Abs(distance));
        }
        else
        {
            orthographicSize = this.bigMapCamera.orthographicSize / (1f + Mathf.Abs(distance));
        }
        // The bounds are stored negated (see CalcuclateMinMax), so the smallest stored value is the
        // largest size.
        orthographicSize = Mathf.Clamp(orthographicSize, -this.CameraOrthosize.max, -this.CameraOrthosize.min);
        this.bigMapCamera.orthographicSize = orthographicSize;
    }

    private void Update()
    {
        if (Input.touchCount >= 2)
        {
            Touch touch = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            // The start distance is reset whenever either finger lands, so the first move is not
            // measured from a stale distance.
            if (touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                this._lastFramePinchDistance = Vector3.Distance(touch.position, touch2.position);
            }
            if (touch.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                float pinchDistance = Vector3.Distance(touch.position, touch2.position);
                float pinchDelta = pinchDistance - this._lastFramePinchDistance;
                this._lastFramePinchDistance = pinchDistance;
                if (Mathf.Abs(pinchDelta) > 0f && this.onPinchGesture != null)
                {
                    // Dividing by the width makes the value independent of resolution: fingers
                    // moving 100 px apart on a 1000 px wide screen send 0.1.
                    this.onPinchGesture(pinchDelta / Screen.width);
                }
            }
            if (touch.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Canceled)
            {
                this._isPanning = false;
            }
        }
    }

    public void Check()
    {
        this.CalcuclateMinMax();
    }

    private void CalcuclateMinMax()
    {
        RectTransform rectTransform = null;
        Transform transform = null;
        // Orthographic size is half the visible height, and half the visible width is that size
        // times the aspect.
        float aspect = (float)Screen.width / Screen.height;
        if (rectTransform == null)
        {
            try
            {
                // If MapPlane is missing, GetComponent on null throws, the error is logged, and
                // the stored limit keeps its previous value.
                rectTransform = GameObject.Find("MapPlane").GetComponent<RectTransform>();
                transform = GameObject.Find("MapPlane").GetComponent<Transform>();
            }
            catch
            {
                Debug.LogError("Something wrong to get MapPlane", false);
            }
        }
        if (rectTransform != null)
        {
            Vector2 planeSize = new Vector2(rectTransform.rect.width * rectTransform.localScale.x / 100f, rectTransform.rect.height * rectTransform.localScale.y / 100f);
            // The larger of the two is the size at which the whole plane just fits. A 40 by 20
            // plane at aspect 2 gives max(10, 10) = 10, which is stored as -10.
            float halfWidthAsHeight = planeSize.x / 2f / aspect;
            float halfHeight = planeSize.y / 2f;
            this.CameraOrthosize.min = Mathf.Max(halfWidthAsHeight, halfHeight) * -1f;
        }
        else if (transform != null)
        {
            // Used when MapPlane has no RectTransform; its local scale is then taken as its size.
            Vector2 planeScale = new Vector2(transform.localScale.x, transform.localScale.y);
            float scaleHalfWidthAsHeight = planeScale.x / 2f / aspect;
            float scaleHalfHeight = planeScale.y / 2f;
            this.CameraOrthosize.min = Mathf.Max(scaleHalfWidthAsHeight, scaleHalfHeight) * -1f;
        }
    }
}
