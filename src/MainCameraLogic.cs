/*
 * Eases the camera's field of view toward 25 degrees while aiming and 60 otherwise, at a fixed
 * rate in FixedUpdate.
 */
using UnityEngine;

public class MainCameraLogic : MonoBehaviour
{

    Camera cam;
    MinMax fovAngle = new MinMax(25f, 60f);
    float targetFovalue;

    public void SetFovAngle(bool _aiming)
    {
        cam = GetComponent<Camera>();
        targetFovalue = _aiming ? fovAngle.min : fovAngle.max;
    }

    void FixedUpdate()
    {        
        // A target of 0 means SetFovAngle has not been called yet.
        if (cam == null || targetFovalue == 0 || cam.fieldOfView == targetFovalue)
        {
            return;
        }

        float fovValue = cam.fieldOfView;

        // (60 - 25) * 2 = 70 degrees per second, 1.4 per 0.02 s step; the clamp stops it exactly
        // on the target, which is always a bound.
        float fovDelta = (fovAngle.max - fovAngle.min) * 2f;
        fovDelta = fovValue < targetFovalue ? fovDelta : fovDelta * -1;
        fovValue += fovDelta * Time.fixedDeltaTime;

        fovValue = Mathf.Clamp(fovValue, fovAngle.min, fovAngle.max);
        cam.fieldOfView = fovValue;        
    }
}
