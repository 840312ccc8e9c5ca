// Stand-in for the cover-shooter package's ThirdPersonCamera (the package is outside code, not
// here): the view behind a Target character. Each LateUpdate it turns by the drags it was given
// (SetRotateCamera, a fraction of the screen), sits behind the character's motor pivot by the
// framing of the motor's state (eased), looks along Horizontal/Vertical, and hands the motor its
// look and fire target (a point far along the view) and the fire origin (the view's position).
using UnityEngine;

namespace ThirdPersonCover
{
    public class ThirdPersonCamera : MonoBehaviour
    {
        /// <summary>Degrees turned by a drag across the whole screen.</summary>
        public const float DragDegrees = 180f;

        /// <summary>Yaw and pitch of the view, in degrees (pitch down is positive).</summary>
        public float Horizontal;
        public float Vertical;
        /// <summary>How fast a view that is steered to an angle eases towards it, per second.</summary>
        public float HorizontalRotateSpeed = 10f;
        public float VerticalRotateSpeed = 10f;
        public CameraStates States = new CameraStates();

        protected CharacterMotor motor;
        protected Vector2 controllerRotateValue;
        protected float _motorPivotSpeed;
        protected bool _wasInCover;
        protected Vector3 _motorPosition;
        protected Quaternion _motorRotation = Quaternion.identity;
        protected Vector3 _pivot;
        protected Vector3 _offset;
        protected Vector3 _orientation;
        protected float _lastTargetDistance;

        GameObject target;

        /// <summary>The character followed; setting it finds its motor and puts the view behind it at once.</summary>
        public GameObject Target
        {
            get { return target; }
            set
            {
                target = value;
                motor = value != null ? value.GetComponent<CharacterMotor>() : null;
                if (value == null) return;
                _motorPosition = motor != null ? motor.GetPivotPosition() : value.transform.position;
                _motorRotation = motor != null ? motor.GetPivotRotation() : value.transform.rotation;
                _motorPivotSpeed = 1f;
                _wasInCover = motor != null && motor.IsInCover;
                Horizontal = value.transform.eulerAngles.y;
                _pivot = States.Default.Pivot;
                _offset = States.Default.Offset;
                _orientation = States.Default.Orientation;
            }
        }

        /// <summary>A drag of the look area, as a fraction of the screen; applied at the next LateUpdate.</summary>
        public void SetRotateCamera(Vector2 value)
        {
            controllerRotateValue += value;
        }

        protected virtual void LateUpdate()
        {
            if (Target == null) return;
            Horizontal = Mathf.Repeat(Horizontal + controllerRotateValue.x * DragDegrees, 360f);
            Vertical = Mathf.Clamp(Vertical - controllerRotateValue.y * DragDegrees, -45f, 70f);
            controllerRotateValue = Vector2.zero;

            Vector3 pivotPosition = motor != null ? motor.GetPivotPosition() : Target.transform.position;
            Quaternion pivotRotation = motor != null ? motor.GetPivotRotation() : Target.transform.rotation;
            bool inCover = motor != null && motor.IsInCover;
            // Entering or leaving cover makes the view glide to the new pivot; otherwise it keeps up at once.
            _motorPivotSpeed = inCover != _wasInCover ? 0f : Mathf.Lerp(_motorPivotSpeed, 1f, Time.deltaTime * 5f);
            _wasInCover = inCover;
            _motorPosition = Vector3.Lerp(_motorPosition, pivotPosition, Mathf.Lerp(Time.deltaTime * 5f, 1f, _motorPivotSpeed));
            _motorRotation = Quaternion.Slerp(_motorRotation, pivotRotation, Mathf.Lerp(Time.deltaTime * 3f, 1f, _motorPivotSpeed));

            CameraState state = ChooseState();
            _pivot = Vector3.Lerp(_pivot, state.Pivot, Time.deltaTime * 6f);
            _offset = Vector3.Lerp(_offset, state.Offset, Time.deltaTime * 6f);
            _orientation = Vector3.Lerp(_orientation, state.Orientation, Time.deltaTime * 6f);

            Quaternion viewRotation = Quaternion.Euler(Vertical, Horizontal, 0f);
            transform.position = _motorRotation * _pivot + _motorPosition + viewRotation * _offset;
            transform.rotation = viewRotation;

            if (motor == null) return;
            Vector3 aimPoint = transform.position + Quaternion.Euler(_orientation) * transform.forward * 1000f;
            _lastTargetDistance = Vector3.Distance(transform.position, aimPoint);
            motor.SetLookTarget(aimPoint);
            motor.SetFireTarget(aimPoint);
            motor.FireFrom(transform.position);
        }

        CameraState ChooseState()
        {
            if (motor == null) return States.Default;
            if (!motor.IsAlive) return States.Dead;
            if (motor.IsZoomed) return motor.IsInCover && !motor.IsInTallCover ? States.LowCoverZoom : States.Zoom;
            if (motor.IsInCover)
            {
                if (!motor.IsInTallCover) return States.LowCover;
                return motor.IsStandingLeftInCover ? States.TallCoverLeft : States.TallCoverRight;
            }
            return motor.IsIntendingToAim ? States.Aim : States.Default;
        }
    }
}
