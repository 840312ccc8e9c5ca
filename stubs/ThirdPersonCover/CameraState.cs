// Stand-in for the cover-shooter package's camera states (the package is outside code, not here):
// how the view frames the character in each situation. Pivot is the point the view turns around,
// from the character's feet in its pivot rotation; Offset is the camera's place from that point in
// the view's rotation; Orientation turns the aim line.
using UnityEngine;

namespace ThirdPersonCover
{
    [System.Serializable]
    public class CameraState
    {
        public Vector3 Pivot;
        public Vector3 Offset;
        public Vector3 Orientation;

        public CameraState(float pivotX, float pivotY, float distance)
        {
            Pivot = new Vector3(pivotX, pivotY, 0f);
            Offset = new Vector3(0f, 0f, -distance);
        }
    }

    [System.Serializable]
    public class CameraStates
    {
        public CameraState Default = new CameraState(0.5f, 1.7f, 3f);
        public CameraState Aim = new CameraState(0.6f, 1.6f, 2f);
        public CameraState Zoom = new CameraState(0.6f, 1.6f, 1.2f);
        public CameraState Crouch = new CameraState(0.5f, 1.1f, 3f);
        public CameraState CrouchZoom = new CameraState(0.6f, 1.1f, 1.2f);
        public CameraState Climb = new CameraState(0f, 1.7f, 3.5f);
        public CameraState Dead = new CameraState(0f, 1f, 4f);
        public CameraState LowCover = new CameraState(0.5f, 1.1f, 3f);
        public CameraState LowCoverZoom = new CameraState(0.6f, 1.4f, 1.2f);
        public CameraState LowCoverBackZoom = new CameraState(0.6f, 1.2f, 1.2f);
        public CameraState TallCoverLeft = new CameraState(-0.5f, 1.7f, 3f);
        public CameraState TallCoverRight = new CameraState(0.5f, 1.7f, 3f);
        public CameraState TallCoverBack = new CameraState(0.5f, 1.7f, 2.5f);
        public CameraState LeftCorner = new CameraState(-0.7f, 1.7f, 2.5f);
        public CameraState RightCorner = new CameraState(0.7f, 1.7f, 2.5f);
        public CameraState LeftTallCornerZoom = new CameraState(-0.9f, 1.6f, 1.2f);
        public CameraState RightTallCornerZoom = new CameraState(0.9f, 1.6f, 1.2f);
        public CameraState LeftLowCornerZoom = new CameraState(-0.9f, 1.2f, 1.2f);
        public CameraState RightLowCornerZoom = new CameraState(0.9f, 1.2f, 1.2f);
    }
}
