/*
 * Drives a bot's third-person camera from angles set by code instead of player input, and uses
 * that camera to aim the character. Init parents the object under one shared group object created
 * on first use. SetBotViewDirection stores a target pitch and yaw. Each LateUpdate turns toward
 * them, clears them, places the camera from the motor pivot and sends the motor a look and fire
 * target straight ahead. It then blends pivot, offset and orientation toward the camera state that
 * fits the motor's pose.
 */
using System;
using UnityEngine;
using ThirdPersonCover;
using Random = UnityEngine.Random;

public class BotViewController : ThirdPersonCamera
{
    /// <summary>
    /// Shared by every instance; the first Init call creates it and later calls reuse it.
    /// </summary>
    public static GameObject botViewGroup;

    MobAI _mobAI;
    MobAI mobAI
    {
        get
        {
            if (_mobAI == null)
                _mobAI = GetComponent<MobAI>();
            return _mobAI;
        }
    }

    public void Init()
    {
        if (botViewGroup == null) {
            botViewGroup = new GameObject();
            botViewGroup.name = "_service_BotViewGroup";
        }
        transform.SetParent(botViewGroup.transform);
    }
    
    /// <summary>
    /// x becomes the pitch target and y the yaw target. LateUpdate clears them after one use, so
    /// they must be set again each frame, or the view turns back toward zero.
    /// </summary>
    public void SetBotViewDirection(Vector3 _rotationAngles)
    {
        controllerRotateValue = new Vector2(_rotationAngles.x, _rotationAngles.y);
    }
    
    protected override void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }

        Single h = controllerRotateValue.y;
        Single v = controllerRotateValue.x;

        // LerpAngle moves along the shortest arc; the wraps below correct a value past ±360 by a
        // single step, so 370 becomes 10.
        Horizontal = Mathf.LerpAngle(Horizontal, h, HorizontalRotateSpeed * Time.deltaTime);
        Vertical = Mathf.LerpAngle(Vertical, v, VerticalRotateSpeed * Time.deltaTime);
        Horizontal = Horizontal > 360f ? Horizontal - 360f : Horizontal;
        Horizontal = Horizontal < -360f ? Horizontal + 360f : Horizontal;
        Vertical = Vertical > 360f ? Vertical - 360f : Vertical;
        Vertical = Vertical < -360f ? Vertical + 360f : Vertical;
                    
        controllerRotateValue = Vector2.zero;
        
        Vertical = Mathf.Clamp(Vertical, -45f, 70f);
        if (motor != null)
        {
            Vector3 pivotPosition = motor.GetPivotPosition();
            Quaternion pivotRotation = motor.GetPivotRotation();
            // _motorPivotSpeed recovers toward 1 and resets to 0 whenever cover status changes, so
            // the pivot follows slowly after entering or leaving cover and then tightens. With
            // deltaTime 0.02 the position factor is 0.1 at speed 0 and 1 (instant) at speed 1.
            _motorPivotSpeed = Mathf.Lerp(_motorPivotSpeed, 1f, Time.deltaTime * 5f);
            if (motor.IsInCover != _wasInCover)
            {
                _motorPivotSpeed = 0f;
            }
            _motorPosition = Vector3.Lerp(_motorPosition, pivotPosition, Mathf.Lerp(Time.deltaTime * 5f, 1f, _motorPivotSpeed));
            _motorRotation = Quaternion.Slerp(_motorRotation, pivotRotation, Mathf.Lerp(Time.deltaTime * 3f, 1f, _motorPivotSpeed));
            Quaternion cameraRotation = Quaternion.Euler(Vertical, Horizontal, 0f);
            Vector3 pivot = _motorRotation * _pivot + _motorPosition;
            Vector3 offset = pivot + cameraRotation * _offset;
            Vector3 limitPivot = _motorPosition + _pivot + cameraRotation * Vector3.forward * 100f;
            limitPivot = offset + Quaternion.Euler(_orientation) * (limitPivot - offset);
            transform.position = offset;
            transform.rotation = Quaternion.Euler(Vertical, Horizontal, 0f);

            // A point 1000 units along the camera's forward is used as both look and fire target,
            // and shots start from the camera position.
            Vector3 limitVector = transform.position + transform.forward * 1000;
            motor.SetLookTarget(limitVector);
            _lastTargetDistance = Vector3.Distance(transform.position, limitVector);
            motor.SetFireTarget(limitVector);

            motor.FireFrom(transform.position);
            CameraState state;
            
            // The first matching check wins: dead, then the zoom variants, climbing, corner
            // peeking, cover, crouching, aiming and finally the default state.
            if (!motor.IsAlive)
            {
                state = States.Dead;
            }
            else if (motor.IsZoomed)
            {
                if (motor.IsCornerAiming)
                {
                    if (motor.IsInTallCover)
                    {
                        state = (motor.IsStandingLeftInCover ? States.LeftTallCornerZoom : States.RightTallCornerZoom);
                    }
                    else
                    {
                        state = (motor.IsStandingLeftInCover ? States.LeftLowCornerZoom : States.RightLowCornerZoom);
                    }
                }
                else if (motor.IsInCover)
                {
                    if (!motor.IsInTallCover && motor.IsAimingBackFromCover)
                    {
                        state = States.LowCoverBackZoom;
                    }
                    else
                    {
                        state = States.LowCoverZoom;
                    }
                }
                else if (motor.IsCrouching)
                {
                    state = States.CrouchZoom;
                }
                else
                {
                    state = States.Zoom;
                }
            }
            else if (motor.IsClimbing)
            {
                state = States.Climb;
            }
            else if (motor.CanPeekLeftCorner || motor.CanPeekRightCorner)
            {
                state = (motor.IsStandingLeftInCover ? States.LeftCorner : States.RightCorner);
            }
            else if (motor.IsInCover)
            {
                if (motor.IsInTallCover)
                {
                    if (motor.IsAimingBackFromCover)
                    {
                        state = States.TallCoverBack;
                    }
                    else if (motor.IsStandingLeftInCover)
                    {
                        state = States.TallCoverLeft;
                    }
                    else
                    {
                        state = States.TallCoverRight;
                    }
                }
                else
                {
                    state = States.LowCover;
                }
            }
            else if (motor.IsCrouching)
            {
                state = States.Crouch;
            }
            else if(motor.IsIntendingToAim)
            {
                state = States.Aim;
            }
            else
            {
                state = States.Default;
            }
            
            // State values are approached at 6 times deltaTime per frame; _wasInCover is stored
            // afterwards for the next frame's cover-change test.
            _pivot = Vector3.Lerp(_pivot, state.Pivot, Time.deltaTime * 6f);
            _offset = Vector3.Lerp(_offset, state.Offset, Time.deltaTime * 6f);
            _orientation = Vector3.Lerp(_orientation, state.Orientation, Time.deltaTime * 6f);
            _wasInCover = motor.IsInCover;
        }
    }
}
