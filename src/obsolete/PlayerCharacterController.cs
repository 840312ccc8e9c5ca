/*
 * Player-driven character controller built on the root controller. It turns joystick and swipe
 * input into move directions, a yaw of the direction anchor and a clamped camera height, and fires
 * along the line from the camera position through the camera anchor. Keyboard keys mirror
 * on-screen controls. FixedUpdate moves, shoots, points the camera position at its anchor and
 * serves physics. The static instance holds the latest player, and weapon changes send round
 * counts to the Reload controller.
 */
#pragma warning disable 109

using System;
using UnityEngine;

    public class PlayerCharacterController : RootCharacterController
    {
        const float MOVEJOYSTICTHRESHOLDX = 0.4f;
        const float MOVEJOYSTICTHRESHOLDY = 0.1f;
        const float ROTATETHRESHOLD = 2f;
        protected Transform requestedCameraPosition;
        protected Transform requestedCameraAnchor;
        RequestedCameraPositionOffset zCameraOffset;

        [Serializable]
        class AnchorTransformProperties
        {
            [SerializeField]
            public MinMax MinMaxAnchorHeight;
            public float swipeSpeed;
        }
        [SerializeField]
        AnchorTransformProperties NormalAnchor = new AnchorTransformProperties() { MinMaxAnchorHeight = new MinMax(1f, 2.6f), swipeSpeed = 1f };
        [SerializeField]
        AnchorTransformProperties AimedAnchor = new AnchorTransformProperties() { MinMaxAnchorHeight = new MinMax(1f, 2.6f), swipeSpeed = 0.5f };

        public bool playerAiming
        {
            get { return amIaiming; }
            set { ChangePlayerAimingState(value); }
        }

        /// <summary>
        /// The hiding states the hide control is compared against: Impossible is no hiding place.
        /// </summary>
        public static class HideState
        {
            public const HidingPlaceType Impossible = HidingPlaceType.none;
        }

        /// <summary>
        /// Aiming on, or off again, as the Aim control asks: the motor zooms and the camera narrows.
        /// </summary>
        public void Aim()
        {
            // The setter runs first, so the zoom flag and the field of view both read back the new
            // state.
            playerAiming = !playerAiming;
            characterMotor._wantsToZoom = playerAiming;
            MainController.instance.GetPlayerCameraObject().GetComponent<MainCameraLogic>().SetFovAngle(playerAiming);
        }

        private class RequestedCameraPositionOffset
        {
            private float deltaZ;
            private bool lastAimingState;

            public RequestedCameraPositionOffset()
            {
                lastAimingState = false;
            }

            /// <summary>
            /// Reports a change of aiming state once: +1 on switching to aiming, -1 on switching
            /// back, and 0 when the state repeats.
            /// </summary>
            public float SetOffset(bool _aimingState)
            {
                if (_aimingState == lastAimingState)
                    return 0.0f;

                lastAimingState = _aimingState;

                return lastAimingState ? 1.0f : -1.0f;
            }
        }

        /// <summary>
        /// Set in awake. A second player logs an error but still replaces the first.
        /// </summary>
        protected static PlayerCharacterController instance = null;

        public override HidingPlaceType possibleHiding
        {
            get { return _possibleHiding; }
            set
            {
                _possibleHiding = value;
                bool isHide = value == HidingPlaceType.none ? false : true;
                MainController.instance.SetControlActive("hide", isHide, true);
            }
        }

        protected virtual void awake()
        {
            if (instance != null)
            {
                Debug.LogError("Another player found " + gameObject.name, false);
            }
            instance = this;

            base.Awake();
        }

        private void Start()
        {
            possibleHiding = HidingPlaceType.none;

            SetupAnchors(amIaiming);
            GetCachedComponents();
            animationController = GetComponent<AnimationController>();
            TurnRegDoll(false);

            // The offset is saved before the anchor is detached, and after that the anchor no
            // longer follows the character's transform.
            directionAnchorDeltaPosition = directionAnchor.position - transform.position;
            directionAnchor.SetParent(null);
        }

        protected override void Update()
        {
            base.Update();
            if (!NeedToUpdateThisObject())
                return;
            if (Input.GetKey(KeyCode.Space))
                MainController.instance.ControllerValueChange(MainController.ControllerType.ShootWeapon, Vector2.zero);


            if (Input.GetKeyDown(KeyCode.R))
            {
                animationController.ReloadAnimation();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                animationController.HideWeaponAnimation();
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                animationController.ShowWeaponAnimation();
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                // H takes the zone type of the scene object HideZOneV straight into the backing
                // field, skipping the possibleHiding setter and its control update.
                _possibleHiding = (GameObject.Find("HideZOneV").GetComponent<HideZone>()).zoneIs;
                MainController.instance.ControllerValueChange(MainController.ControllerType.Hide, null);
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                MainController.instance.ControllerValueChange(MainController.ControllerType.ThrowGrenade, null);
            }

            // Each frame ends with a zero rotation, which still re-clamps the camera height to the
            // character's current height.
            SetRotationValue(Vector2.zero);
        }


        private void FixedUpdate()
        {
            SharedFixedUpdateLogic();

            if (!NeedToUpdateThisObject())
                return;

            Move();
            Shoot();


            requestedCameraPosition.LookAt(requestedCameraAnchor);

            ServePhysx();
        }

        protected override void Move()
        {
            // rotDelta is the unsigned yaw between the body and the direction anchor, folded into
            // 0..180, so 300 degrees becomes 60. The body moves only within 30 degrees of the
            // anchor, unless a destination anchor needs to move.
            float rotDelta = Quaternion.FromToRotation(transform.forward, directionAnchor.forward).eulerAngles.y;
            rotDelta = Mathf.Abs((rotDelta > 180) ? rotDelta - 360 : rotDelta);
            Vector3 moveVectorRelativePlayerObject = (transform.forward * moveDirection.y * moveSpeed.y + transform.right * moveDirection.x * moveSpeed.x) * Time.fixedDeltaTime;
            if (rotDelta < 30 || (destinationAnchor != null && destinationAnchor.needToMove))
                base.Move();

            // The movement vector only decides whether to rotate. Rotate runs on movement input, a
            // pending rotation, aiming, or a destination move.
            if (moveVectorRelativePlayerObject.magnitude > 0 || INeedToRotate || amIaiming || (destinationAnchor != null && destinationAnchor.needToMove))
                Rotate();
        }

        public override void SetRotationValue(Vector2 _rotationVector)
        {
            float speed = amIaiming ? AimedAnchor.swipeSpeed : NormalAnchor.swipeSpeed;
            float invertX = Settings.xControlInversion ? -1 : 1;
            float invertY = Settings.yControlInversion ? -1f : 1f;
            // k scales the vertical swipe by swipe speed: the swipe's length per fixed step,
            // doubled and clamped to 1..3, times the y inversion sign. Example: a swipe of 0.01 at
            // a 0.02 s step gives 0.01 / 0.02 * 2 = 1.
            float k = invertY * GetRotateSpeedKFromSwipeSpeed(_rotationVector, Time.fixedDeltaTime);
            Vector2 swipeSpeed = Settings.CameraRotateSensivity * MainProcessLogic.instance.postBox.gameData.getSensitivityLevel();
            float xRot = _rotationVector.x * swipeSpeed.x * -1 * invertX * speed;
            directionAnchor.Rotate(new Vector3(0, -xRot, 0));

            MinMax minMaxAnchorHeightLocal = amIaiming ? AimedAnchor.MinMaxAnchorHeight : NormalAnchor.MinMaxAnchorHeight;
            float yValue = requestedCameraPosition.transform.position.y + _rotationVector.y * swipeSpeed.y * -1 * k * speed;
            // The camera position's height stays within the state's range above the character;
            // with the defaults that is 1 to 2.6 units above its y.
            yValue = Mathf.Clamp(yValue, transform.position.y + minMaxAnchorHeightLocal.min, transform.position.y + minMaxAnchorHeightLocal.max);
            requestedCameraPosition.position = new Vector3(requestedCameraPosition.position.x, yValue, requestedCameraPosition.position.z);
        }

        protected override float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime)
        {
            float swipeSpeed = _rotVector.magnitude / deltaTime * 2f;
            swipeSpeed = Mathf.Clamp(swipeSpeed, 1f, 3f);
            return swipeSpeed;
        }

        public override void SetMoveVector(Vector2 direction)
        {
            // Example: direction (0.3, 0.5) gives (0, 1), because x is inside its 0.4 dead zone
            // and y is past 0.1. Only the sign is kept, so stick tilt does not change speed.
            float moveHorizontal = Mathf.Abs(direction.x) > MOVEJOYSTICTHRESHOLDX ? Mathf.Sign(direction.x) : 0f;
            float moveVertical = Mathf.Abs(direction.y) > MOVEJOYSTICTHRESHOLDY ? Mathf.Sign(direction.y) : 0f;
            moveDirection = new Vector2(moveHorizontal, moveVertical);
        }

        public override void ShootPressed()
        {
            base.ShootPressed();
        }


        public override Ray GetFireRay()
        {
            // The ray runs from the camera position through the camera anchor and starts half a
            // unit past the anchor.
            var aimRay = new Ray(requestedCameraAnchor.position + (requestedCameraAnchor.position - requestedCameraPosition.position).normalized * 0.5f,
                (requestedCameraAnchor.position - requestedCameraPosition.position).normalized);
            return aimRay;
        }

        protected override void SetupAnchors(bool _aimState)
        {
            if (directionAnchor == null)
            {
                directionAnchor = transform.Find("DirectionAnchor");
            }

            requestedCameraAnchor = directionAnchor.Find("RequestedCameraAnchor");
            requestedCameraPosition = directionAnchor.Find("NormalCameraPosition");
        }

        public override void ChangePlayerAimingState(bool _state)
        {
            base.ChangePlayerAimingState(_state);
            SetupAnchors(_state);
        }


        public override void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method = null)
        {
            // Each weapon override replaces the caller's callback with the Reload controller's
            // DisplayRounds.
            ReloadController refReload = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            base.TakeWeapon(_weaponPrefab, refReload.DisplayRounds);
        }

        public override void TakeWeapon(string _weaponName, Action<int, int> _method = null)
        {
            ReloadController refReload = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            base.TakeWeapon(_weaponName, refReload.DisplayRounds);
        }

        public override void CycleChangeWeapon(Action<int, int> _method = null)
        {
            ReloadController refReload = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            _method = refReload.DisplayRounds;

            base.CycleChangeWeapon(_method);
        }

        public override float GetHorizontAimAngle()
        {
            // Eye ray from the camera position toward the direction anchor, drawn 30 units long in
            // the scene view.
            eyeLookDirection = new Ray(requestedCameraPosition.transform.position, directionAnchor.transform.position - requestedCameraPosition.transform.position);
            UnityEngine.Debug.DrawRay(eyeLookDirection.origin, eyeLookDirection.direction * 30f);
            if (IsCameraLookingAlongPers(eyeLookDirection.direction))
            {
                Vector3 projectedDirection = Vector3.ProjectOnPlane(eyeLookDirection.direction, Vector3.up);
                // Pitch of the eye ray from horizontal, negative when it points upward. It is
                // returned only when the ray lies within 20 degrees of the character's forward-up
                // plane; otherwise the result is 0.
                float angle = Vector3.Angle(projectedDirection, eyeLookDirection.direction) * (eyeLookDirection.direction.y > projectedDirection.y ? -1 : 1);
                return angle;
            }
            return 0f;
        }

        private bool IsCameraLookingAlongPers(Vector3 _direction)
        {
            // This reads eyeLookDirection rather than _direction, so the field must be set before
            // the call, as GetHorizontAimAngle does.
            Vector3 projectedDirection = Vector3.ProjectOnPlane(eyeLookDirection.direction, transform.right);
            float angle = Vector3.Angle(projectedDirection, eyeLookDirection.direction);
            if (angle < 20)
                return true;

            return false;
        }


        public override void Die()
        {
            // Only a living character dies. The state goes inactive before the ragdoll turns on,
            // then OnDie runs, and unlike the companion no inactive coroutine starts.
            if (characterState != CharacterStates.Alive) return;

            SetPlayerState(CharacterStates.Inactive);
            TurnRegDoll(true);

            OnDie.Invoke();
        }

    }
