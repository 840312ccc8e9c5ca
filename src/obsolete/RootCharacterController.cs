/*
 * A base MonoBehaviour for a cover-shooter character: it drives movement, turning, firing, cover,
 * weapon swaps, death and revival. Each physics step, while the character is Active, Move applies
 * input or a timed glide toward a destination anchor. Rotate turns the body toward a detached
 * direction-anchor transform, and Shoot fires once the body faces it within 5 degrees. Hide-zone
 * triggers record a reachable cover, and the HideProcess coroutine toggles hiding, moves to the
 * zone's anchors and gates UI controls. Awake reads the character type and Start finds, caches and
 * detaches the anchor, which later methods rely on.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

    /// <summary>
    /// Unity adds a CharacterMain when this component is added, and many methods below call
    /// GetComponent&lt;CharacterMain&gt;() without a null check.
    /// </summary>
    [RequireComponent(typeof(CharacterMain))]
    public class RootCharacterController : MonoBehaviour
    {
        public System.Action OnShoot = delegate { };
        /// <summary>
        /// Both events start as empty delegates, so Die can call OnDie() even when nothing has
        /// subscribed.
        /// </summary>
        public System.Action OnDie = delegate { };
        /// <summary>
        /// Not serialized, so every instance starts unaimed; ChangePlayerAimingState sets it and
        /// HideProcess clears it on every toggle.
        /// </summary>
        [System.NonSerialized]
        public bool amIaiming = false;
        /// <summary>
        /// HideProcess flips this flag; while it is true, fire, throw and the joystick stay
        /// switched off for the player.
        /// </summary>
        public bool amIHiding = false;
        public GameObject DebugAim;
        private AudioSource audioSource;

        /// <summary>
        /// Serialized backing field; HidingPlaceType.none means no cover is reachable, and
        /// HideProcess then does nothing.
        /// </summary>
        public HidingPlaceType _possibleHiding;

        #region hiding
        /// <summary>
        /// Set to the cover type when hiding starts and reset on leaving, so ForceUnhide can still
        /// leave cover after a zone exit has cleared possibleHiding.
        /// </summary>
        private HidingPlaceType cachedPossibleHiding; //in case when we need to reset the state. Number 1.

        public virtual HidingPlaceType possibleHiding
        {
            get
            {
                return _possibleHiding;
            }
            set
            {
                _possibleHiding = value;
            }
        }

        private GameObject _hidingPlace;
        /// <summary>
        /// The GameObject of the last entered HideZone; HideProcess looks up its "Anchor" and
        /// "ShootAnchor" children.
        /// </summary>
        public virtual GameObject hidingPlace
        {
            get
            {
                return _hidingPlace;
            }
            protected set
            {
                _hidingPlace = value;
            }
        }

        public AnimationController GetAnimationController()
        {
            return animationController;
        }

        public CharacterStates GetCurrentCharacterState()
        {
            return characterState;
        }

        /// <summary>
        /// Copied from CharacterMain in Awake; the Player value turns on every MainController UI
        /// call in this class.
        /// </summary>
        public CharacterType myType { get; protected set; }

        /// <summary>
        /// The cover-shooter motor on this character.
        /// </summary>
        public ThirdPersonCover.CharacterMotor characterMotor
        {
            // Calls GetComponent on every access; nothing is cached.
            get { return GetComponent<ThirdPersonCover.CharacterMotor>(); }
        }

        /// <summary>
        /// Whether this character aims, whoever owns it.
        /// </summary>
        public bool playerAiming
        {
            get { return amIaiming; }
        }

        /// <summary>
        /// Returns the velocity measured by SharedFixedUpdateLogic from position changes, which
        /// also works when the body is kinematic.
        /// </summary>
        public Vector3 GetCalulatedVelocity()
        {
            return lastCalcVelocity;
        }
        #endregion

        /// <summary>
        /// A timed move target. Move lerps from the current position toward moveToAnchor with t =
        /// elapsed / duration until t passes 1.
        /// </summary>
        public class DestinationAnchor
        {
            public bool needToMove;
            public Vector3 moveToAnchor;
            public float duration;
            public float StartTimer;
            /// <summary>
            /// needToMove starts false, so a new anchor does nothing until StartMoving is called.
            /// </summary>
            public DestinationAnchor(Vector3 _newPosition, float _duration = 0.5f)
            {
                needToMove = false;
                duration = _duration;
                moveToAnchor = _newPosition;
            }

            /// <summary>
            /// A duration of 0 keeps the stored one; for example, StartMoving(0) on an anchor built
            /// with the default still glides over 0.5 s.
            /// </summary>
            public void StartMoving(float _duration = 0)
            {
                StartTimer = Time.time;
                if (_duration != 0) duration = _duration;
                needToMove = true;
            }
        }

        //Movement params
        public float rotateSpeed;
        /// <summary>
        /// Used to wrap yaw angles into the -180..180 range and to turn a rotation input fraction
        /// into degrees.
        /// </summary>
        private const float MAXDEGREES = 360.0f;

        /// <summary>
        /// Per-axis speed in units per second: x scales sideways motion along transform.right, y
        /// scales motion along transform.forward.
        /// </summary>
        public Vector2 moveSpeed;
        /// <summary>
        /// Found as the "DirectionAnchor" child, then detached in Start; its forward vector is the
        /// facing that Rotate steers toward.
        /// </summary>
        protected Transform directionAnchor;
        protected Vector2 moveDirection;
        /// <summary>
        /// World offset of the anchor from the body, captured in Start and reapplied every Update.
        /// </summary>
        protected Vector3 directionAnchorDeltaPosition;

        //Caching Rigitbody params
        protected Collider[] cachedCollides;
        protected Rigidbody[] cachedRbsComponets;
        protected Rigidbody myCachedRb;
        protected CharacterJoint[] cachedJoints;

        /// <summary>
        /// Request flags set by ShootPressed and BeginThrowGrenade and cleared only when the action
        /// actually fires.
        /// </summary>
        protected bool INeedToRotate;
        protected bool INeedToShoot;
        protected bool INeedToThrow;

        //Animation part
        protected AnimationController animationController;
        /// <summary>
        /// Only Active lets Update and FixedUpdate act; Dead makes further Die calls do nothing.
        /// </summary>
        public CharacterStates characterState;

        #region CalcVelocityPartOfCode
        private Vector3 lastPosition;
        private Vector3 lastCalcVelocity;
        #endregion

        private Ray calculatedFireRay;
        /// <summary>
        /// A zero direction means no aim, and GetHorizontAimAngle then returns 0.
        /// </summary>
        public Ray eyeLookDirection;

        #region Destination
        /// <summary>
        /// The anchor Move follows; hiding and aiming swap in one of the three presets below, or
        /// set it to null.
        /// </summary>
        public DestinationAnchor destinationAnchor;
        protected DestinationAnchor normalPositionDestinationAnchor;
        protected DestinationAnchor fireDestinationAnchor;
        protected DestinationAnchor hideDestinationAnchor;
        #endregion

        protected virtual void Awake()
        {
            // Done in Awake so myType is ready before any Start runs.
            myType = gameObject.GetComponent<CharacterMain>().myType;
        }

        protected virtual void Start()
        {
            possibleHiding = HidingPlaceType.none;

            // Must run before directionAnchor is used below, which it finds by name.
            SetupAnchors(amIaiming);
            GetCachedComponents();
            animationController = GetComponent<AnimationController>();
            TurnRegDoll(false);
            //turn off default
            directionAnchorDeltaPosition = directionAnchor.position - transform.position;
            directionAnchor.SetParent(null);
        }

        protected virtual void Update()
        {
            if (!NeedToUpdateThisObject()) return;

            // Only position follows the body; the anchor keeps its own rotation, which
            // SetRotationValue changes.
            directionAnchor.position = transform.position + directionAnchorDeltaPosition;
        }


        private void FixedUpdate()
        {
            // Runs before the state check, so velocity keeps being measured while the character is
            // dead or inactive.
            SharedFixedUpdateLogic();

            if (!NeedToUpdateThisObject()) return;

            // Move, then Rotate, then Shoot; Shoot only acts once the facing check against the
            // anchor passes.
            Move();
            Rotate();
            Shoot();
        }

        protected void SharedFixedUpdateLogic()
        {
            // For example, a move of 0.1 units in a 0.02 s fixed step gives 5 units per second. On
            // the first step lastPosition is still Vector3.zero, so the result is the distance
            // from the world origin divided by the step.
            lastCalcVelocity = (transform.position - lastPosition) / Time.fixedDeltaTime;
            lastPosition = transform.position;
        }

        /// <summary>
        /// Limits every cached rigidbody to speed 5 and spin 10, keeping direction; for example, a
        /// velocity of magnitude 8 is scaled to magnitude 5.
        /// </summary>
        private void CheckVelocity()
        {
            foreach (var rb in cachedRbsComponets)
            {
                if (rb.velocity.magnitude > 5) //Check speed
                {
                    UnityEngine.Debug.Log("velocity : " + rb.name + " with " + rb.velocity.magnitude);
                    rb.velocity = rb.velocity.normalized * 5; // Clamp to 5
                }

                if (rb.angularVelocity.magnitude > 10) //Check spin
                {
                    UnityEngine.Debug.Log("Angvelocity : " + rb.name + " with " + rb.angularVelocity.magnitude);
                    rb.angularVelocity = rb.angularVelocity.normalized * 10; //Clamp to 10
                }
            }
        }

        protected virtual void Move()
        {
            // For example, moveDirection (0, 1), moveSpeed.y 3 and fixedDeltaTime 0.02 move the
            // body 0.06 units forward this step.
            var newDirection = (transform.forward * moveDirection.y * moveSpeed.y + transform.right * moveDirection.x * moveSpeed.x) * Time.fixedDeltaTime;
            Vector3 position = transform.position + newDirection;

            // An active destination replaces input movement entirely for this step.
            if (destinationAnchor != null && destinationAnchor.needToMove)
            {
                // For example, with duration 0.5 and 0.25 s elapsed, t is 0.5. Each lerp starts
                // from the current position, so the glide slows as it nears the target.
                var coefOfTime = ((Time.time - destinationAnchor.StartTimer) / destinationAnchor.duration);

                if (coefOfTime > 1)
                {
                    // After t passes 1 the flag clears and input movement resumes on the next
                    // step.
                    destinationAnchor.needToMove = false;
                }
                else
                {
                    position = Vector3.Lerp(transform.position, destinationAnchor.moveToAnchor, coefOfTime);
                }
            }

            MoveWithPhysic(position);

            // Dead zone of 0.2 with the sign kept: 0.5 becomes 1, -0.1 becomes 0 and -0.7 becomes
            // -1. The Vector2 is widened to a Vector3 with z equal to 0.
            float x_Value = Mathf.Abs(moveDirection.x) > 0.2f ? Mathf.Sign(moveDirection.x) : 0;
            float y_Value = Mathf.Abs(moveDirection.y) > 0.2f ? Mathf.Sign(moveDirection.y) : 0;

            Vector2 pos_normalize = new Vector2(x_Value, y_Value);
            AnimatePositionChange(pos_normalize);
        }

        protected virtual void Rotate()
        {
            var rotation_speed = rotateSpeed * Time.fixedDeltaTime;
            // The yaw of FromToRotation lies in 0..360; the next line wraps it to -180..180 so its
            // sign gives the turn direction, for example 300 becomes -60.
            float new_angel = Quaternion.FromToRotation(transform.forward, directionAnchor.forward).eulerAngles.y;
            new_angel = new_angel > 180 ? new_angel - MAXDEGREES : new_angel;

            var calculated_angle = Vector3.Angle(directionAnchor.forward, transform.forward);
            // If the 3D angle left is more than this step's budget, the body turns by exactly the
            // budget toward the anchor. Otherwise it snaps the remaining yaw. For example,
            // rotateSpeed 180 and dt 0.02 give 3.6 degrees per step.
            if (Vector3.Angle(directionAnchor.forward, transform.forward) > rotation_speed)
            {
                Quaternion new_rotation = transform.rotation * Quaternion.Euler(new Vector3(0, (Mathf.Sign(new_angel) * rotateSpeed * Time.fixedDeltaTime), 0)); //Step x 360 
                RotateWithPhysics(new_rotation);
            }
            else
            {
                Quaternion new_rotation = transform.rotation * Quaternion.Euler(new Vector3(0, new_angel, 0)); //Step x 360 
                RotateWithPhysics(new_rotation);
            }
        }

        /// <summary>
        /// With a root Rigidbody the move goes through MovePosition in the physics step; without
        /// one the transform is set directly.
        /// </summary>
        private void MoveWithPhysic(Vector3 _newPosition)
        {
            if (myCachedRb != null)
            {
                myCachedRb.MovePosition(_newPosition);
            }
            else
            {
                transform.position = _newPosition;
            }
        }

        protected void RotateWithPhysics(Quaternion _newRotation)
        {
            if (myCachedRb != null)
            {
                myCachedRb.angularVelocity = Vector3.zero; //In case of having already calculated rotation velocity
                myCachedRb.MoveRotation(_newRotation);
            }
            else
                transform.rotation = _newRotation;
        }

        /// <summary>
        /// Stored and consumed by Move on every fixed step until replaced.
        /// </summary>
        public virtual void SetMoveVector(Vector2 direction)
        {
            moveDirection = direction;
        }

        /// <summary>
        /// x is a fraction of a full turn, for example 0.25 gives 90 degrees; it turns the anchor
        /// about its own y axis, and Rotate then turns the body after it.
        /// </summary>
        public virtual void SetRotationValue(Vector2 _rotationVector)
        {
            float angle = _rotationVector.x * MAXDEGREES;
            directionAnchor.Rotate(new Vector3(0, angle, 0));
        }

        #region RagDoll

        /// <summary>
        /// Delegates to the RagDollPhysX component on this object, fetched on each call.
        /// </summary>
        protected void TurnRegDoll(bool _state)
        {
            var regdollController = GetComponent<RagDollPhysX>();
            regdollController.TurnRegDoll(true); //Declare regdoll as active state (it will use autocalculation)
        }

        /// <summary>
        /// Returns the root body when it is not kinematic. Otherwise it searches the cached child
        /// bodies for the hips bone by case-insensitive name, and returns null if none matches.
        /// </summary>
        public Rigidbody GetActualRigidBody()
        {
            if (!myCachedRb.isKinematic)
                return myCachedRb;

            //NOTE: Temporary solution to get mixamo-rig hips RB
            foreach (var rb in cachedRbsComponets)
            {
                if (rb.gameObject.name.ToLower() == "mixamorig:Hips".ToLower())
                {
                    return rb;
                }
            }

            return null;
        }

        /// <summary>
        /// When switching on, the centre of mass is moved 20 units below the body, which makes it
        /// hard to tip over. The capsule, collisions and gravity then follow _state, and children
        /// receive TurnCollider through BroadcastMessage.
        /// </summary>
        protected virtual void TurnInGamePhysic(bool _state)
        {
            if (_state)
            {
                myCachedRb.centerOfMass = Vector3.down * 20;
            }

            var capsuleCollider = GetComponent<CapsuleCollider>();

            if (capsuleCollider != null)
            {
                capsuleCollider.enabled = _state;
            }

            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.detectCollisions = _state;
                rigidbody.isKinematic = !_state;
                rigidbody.useGravity = _state;
            }

            BroadcastMessage("TurnCollider", _state); //Method to TurnCollider for children
        }

        #endregion

        /// <summary>
        /// GetComponentsInChildren also includes components on this object itself. This must run
        /// before GetActualRigidBody, PlaySound or the physics helpers use the cached fields.
        /// </summary>
        protected void GetCachedComponents()
        {
            // Get array of colliders by currently colliders
            cachedCollides = transform.GetComponentsInChildren<Collider>();
            // Get array of rigidbodies by currently colliders
            cachedJoints = transform.GetComponentsInChildren<CharacterJoint>();
            cachedRbsComponets = transform.GetComponentsInChildren<Rigidbody>();
            myCachedRb = GetComponent<Rigidbody>();
            audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Logs each body's depenetration limit before and after setting it to 0.1, then raises its
        /// angular velocity limit to 50.
        /// </summary>
        private void ShowMaxDepenetrationVelocity()
        {
            foreach (var rb in cachedRbsComponets)
            {
                Debug.Log(rb.name + ". Max: " + rb.maxDepenetrationVelocity, false, null);
                rb.maxDepenetrationVelocity = 0.1f;
                Debug.Log(rb.name + ". Max: " + rb.maxDepenetrationVelocity, false, null);
                rb.maxAngularVelocity = 50;
            }
        }

        protected void AnimatePositionChange(Vector3 _moveDirection)
        {
            animationController.MoveAnimation(_moveDirection);
        }

        public virtual void ShootPressed()
        {
            BeginShootActivity();
        }

        /// <summary>
        /// Only raises flags; the shot waits in Shoot until the body faces the anchor and
        /// CanToShoot allows it.
        /// </summary>
        protected virtual void BeginShootActivity()
        {
            INeedToShoot = true;
            INeedToRotate = true;
        }

        protected void Shoot()
        {
            // Throw is checked on every step before the shot flag, so a pending throw can fire
            // even with no pending shot.
            Throw();
            if (!INeedToShoot) return;
            var angle = Vector3.Angle(transform.forward, directionAnchor.forward);
            // The flag stays set, so the shot is retried on every step until the body is within 5
            // degrees of the anchor.
            if (angle > 5) return;

            if (CanToShoot())
            {
                // The weapon is read inside the delegate, so the weapon held at the end of the
                // frame is the one that fires. The flags clear, so one press gives one shot.
                StartCoroutine(WaitOneFrame(delegate { GetComponent<CharacterMain>().currentWeapon.Shoot(this); }));
                INeedToShoot = false;
                INeedToRotate = false;
            }
        }

        public void BeginThrowGrenade()
        {
            INeedToRotate = true;
            INeedToThrow = true;
        }

        protected void Throw()
        {
            if (!INeedToThrow) return;
            var angle = Vector3.Angle(transform.forward, directionAnchor.forward);
            if (angle > 5) return;

            if (CanToShoot())
            {
                StartCoroutine(WaitOneFrame(delegate { GetComponent<CharacterMain>().throwWeapon.Shoot(this); }));
                INeedToThrow = false;
                INeedToRotate = false;
            }
        }

        /// <summary>
        /// Runs the action after the current frame has finished rendering.
        /// </summary>
        private IEnumerator WaitOneFrame(Action _method)
        {
            yield return new WaitForEndOfFrame();
            _method();
        }

        /// <summary>
        /// The base version always allows firing; overrides returning false leave the request flags
        /// set, so the action keeps being retried.
        /// </summary>
        protected virtual bool CanToShoot()
        {
            return true;
        }

        public virtual void Die()
        {
            // Makes repeated calls do nothing once dead.
            if (characterState == CharacterStates.Dead) return;
            TurnRegDoll(true);
            // Setting Dead first stops Update from touching the anchor, which is destroyed 0.1 s
            // later.
            SetPlayerState(CharacterStates.Dead);
            Destroy(directionAnchor.gameObject, 0.1f);
            CameraFoVService.AddTransformToRemove(transform);
            EventManager.Invoke(new EventManager.SimpleEvent(EventManager.SimpleEvent.EventType.NPC_Death, gameObject, string.Empty));
            OnDie();
            // Players get no loot; PlaceLoot further limits loot to Foe characters.
            if (GetComponent<CharacterMain>().myFraction != Fraction.Player)
            {
                PlaceLoot();
            }
        }

        protected virtual bool NeedToUpdateThisObject()
        {
            if (characterState == CharacterStates.Active)
                return true;
            return false;
        }

        protected virtual void SetPlayerState(CharacterStates _state)
        {
            characterState = _state;
        }

        public virtual Ray GetFireRay()
        {
            return calculatedFireRay;
        }

        public void SetFireRay(Ray _ray)
        {
            calculatedFireRay = _ray;
        }

        /// <summary>
        /// Special method for solving loopPhysix error
        /// </summary>
        protected void ServePhysx()
        {
            //To avoid the loopPhysixError - slow-motion
            if (myCachedRb.angularVelocity.magnitude > 0) //normal state - 0
            {
                myCachedRb.angularVelocity = Vector3.zero; //Erase the rotation velocity
            }

        }

        /// <summary>
        /// The base multiplier of 1 leaves rotation speed unchanged.
        /// </summary>
        protected virtual float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime)
        {
            return 1;
        }

        /// <summary>
        /// Copies only the two speed settings from _in to _out.
        /// </summary>
        protected void CopyControllerProperties(RootCharacterController _out, RootCharacterController _in)
        {
            _out.moveSpeed = _in.moveSpeed;
            _out.rotateSpeed = _in.rotateSpeed;
        }
        #region New components interface

        protected virtual void CharacterInitializaion()
        {

        }

        /// <summary>
        /// Looks up the anchor only while the field is null, so later calls, such as HideProcess's,
        /// keep the detached anchor. The base version does not read _aimState.
        /// </summary>
        protected virtual void SetupAnchors(bool _aimState)
        {
            if (directionAnchor == null)
            {
                directionAnchor = transform.Find("DirectionAnchor");
            }
        }

        public Transform GetAnchor()
        {
            return directionAnchor;
        }

        /// <summary>
        /// _method is passed on to the new weapon's Initialize.
        /// </summary>
        public virtual void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method = null)
        {
            StartCoroutine(ChangeWeaponProcess(_weaponPrefab, _method));
        }

        public virtual void TakeWeapon(string _weaponName, Action<int, int> _method = null)
        {
            // Loads the prefab from the resource path "weaponprefabs/" plus the given name.
            GameObject _weaponPrefab = ResourceManager.instance.GetResource("weaponprefabs/" + _weaponName).data.GetObject() as GameObject;
            TakeWeapon(_weaponPrefab, _method);
        }

        public void PlaySound(string resName, float pos = 0)
        {
            ResourceManager.ItemResponse res = ResourceManager.instance.GetResource(resName);

            // A failed lookup is logged and plays nothing, since it returns no data.
            if (res.responseType != ResourceManager.ItemResponse.ResponseType.Ok)
            {
                Debug.LogError(res.errMsg, true);
            }
            else
                audioSource.PlaySound(res.data.GetObject() as AudioClip, pos);
        }

        /// <summary>
        /// The sequence plays a deploy sound and waits for the current weapon to be Normal. It
        /// locks the player UI, hides and destroys the old weapon after 1 s, then attaches and
        /// initializes the new one. After another 1 s it marks the new weapon Normal and unlocks
        /// the controls, so a swap with a weapon held takes at least two seconds.
        /// </summary>
        private IEnumerator ChangeWeaponProcess(GameObject _weaponPrefab, Action<int, int> _method = null)
        {
            string resName = "audio/weapons/deploy2";
            PlaySound(resName);

            WeaponBase curWeapon = GetComponent<CharacterMain>().currentWeapon;

            if (curWeapon != null)
            {
                // Polled every 0.1 s, so a shot or reload in progress finishes before the swap.
                while (curWeapon.weaponState != Weapon.State.Normal)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            if (myType == CharacterType.Player)
            {
                MainController.instance.SetControlActive("Hide", false);
                MainController.instance.SetControlActive("Aim", false);
                MainController.instance.SetControlActive("Throw", false);
                MainController.instance.SetControlActive("FireControl", false);
                MainController.instance.SetControlActive("Reload", false);
                MainController.instance.SetControlActive("ChangeWeapon", false);
            }

            if (curWeapon != null)
            {
                curWeapon.weaponState = Weapon.State.Replacing;
                animationController.HideWeaponAnimation();
                yield return new WaitForSeconds(1.0f);
                // Checked again after the wait, since Unity's null comparison is true for objects
                // destroyed in the meantime.
                if (curWeapon != null && curWeapon.gameObject != null)
                    GameObject.Destroy(curWeapon.gameObject);
            }

            var weaponAnchor = transform.SearchHierarchyForChild("weapon_end").gameObject;
            // Passing false keeps the prefab's local position and rotation under the "weapon_end"
            // bone.
            GameObject weapon = Instantiate(_weaponPrefab, weaponAnchor.transform, false);
            GetComponent<CharacterMain>().currentWeapon = weapon.GetComponent<WeaponBase>();

            if (myType == CharacterType.Player)
            {
                string weaponName = GetComponent<CharacterMain>().currentWeapon.weaponName;
                MainController.instance.GetControllerByName("Reload").ChangeIconStyle(weaponName);
            }

            // Abilities are looked up by the prefab's weaponName.
            weapon.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(_weaponPrefab.GetComponent<WeaponBase>().weaponName), _method);

            resName = "audio/weapons/deploy1";
            PlaySound(resName);
            animationController.ShowWeaponAnimation();
            yield return new WaitForSeconds(1.0f);
            weapon.GetComponent<WeaponBase>().weaponState = Weapon.State.Normal;

            if (myType == CharacterType.Player)
            {
                MainController.instance.SetControlActive("Hide", true);
                MainController.instance.SetControlActive("Aim", true);

                // While hiding, Throw stays off and FireControl returns only when aiming.
                if (!amIHiding) //Deny for his case
                {
                    MainController.instance.SetControlActive("Throw", true);
                    MainController.instance.SetControlActive("FireControl", true);
                }
                else
                {
                    if (amIaiming)
                    { //Allow             
                        MainController.instance.SetControlActive("FireControl", true);
                    }
                }

                MainController.instance.SetControlActive("Reload", true);
                MainController.instance.SetControlActive("ChangeWeapon", true);
            }

            // A new weapon with an empty magazine starts reloading at once.
            if (GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weapon.GetComponent<WeaponBase>().weaponName).rounds < 1)
            {
                Reload();
            }
        }

        /// <summary>
        /// Reads the player's weapon set through MainController, not this object's. It returns
        /// _weaponName when that matches a usable weapon's lowercased name, otherwise the first
        /// usable name in lowercase. For example, with Uzi and Deagle usable, "deagle" returns
        /// "deagle" and "Deagle" returns "uzi".
        /// </summary>
        public string GetAvailableWeapon(string _weaponName)
        {
            if (myType != CharacterType.Player) Debug.LogError("Weapon availability is not allowed for NPC", true);

            string retWeaponName;
            var playerWeaponResources = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;
            var availableWPs = playerWeaponResources.Where(wp => wp.IsWeaponCanBeUsed()).Select(wp => wp.inGameWeaponName).ToArray();
            if (availableWPs.Length < 1)
            {
                Debug.LogError("CycleChangeWeapon no available wps", true);
            }

            retWeaponName = availableWPs[0].ToLower(); // This value will be re-asnnaigned in the cycle from beginning

            for (var ix = 0; ix < availableWPs.Length; ix++)
            {
                if (_weaponName == availableWPs[ix].ToLower())
                {
                    retWeaponName = _weaponName;
                }
            }

            return retWeaponName;
        }

        /// <summary>
        /// Picks the usable weapon after the current one, skipping "throwweapon", and wraps to the
        /// first.
        /// </summary>
        public virtual void CycleChangeWeapon(Action<int, int> _method = null)
        {
            if (myType != CharacterType.Player) Debug.LogError("Weapon availability is not allowed for NPC", true);

            var myChar = gameObject.GetComponent<CharacterMain>();
            // With no weapon held the cycle starts from the first usable one.
            var currWeapon = myChar.currentWeapon == null ? null : myChar.currentWeapon.weaponName.ToLower(); // This comes from system - Uzi, Deagle , etc.
            var playerWeaponResources = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;
            var availableWPs = playerWeaponResources.Where(wp => wp.IsWeaponCanBeUsed()).Select(wp => wp.inGameWeaponName).ToArray();
            string weaponNameRet = null;

            // With nothing usable the hero keeps what he holds (or nothing).
            if (availableWPs.Length < 1)
            {
                Debug.LogError("CycleChangeWeapon no available wps", true);
                return;
            }

            // The last entry is never matched, so holding it leaves the result null and the cycle
            // wraps. For example, with [Uzi, ThrowWeapon, Deagle] and uzi held, index 0 gives
            // throwweapon, which is replaced by deagle. With deagle held nothing matches and Uzi
            // is taken.
            for (var ix = 0; ix < availableWPs.Length - 1; ix++) // -1 !! for correct index
            {
                if (currWeapon == availableWPs[ix].ToLower())
                {
                    weaponNameRet = availableWPs[ix + 1].ToLower();
                }

                if (weaponNameRet == "throwweapon")
                {
                    try
                    {
                        // With [Uzi, ThrowWeapon] and uzi held, index 2 is out of range; the
                        // exception sets null, and the wrap below picks Uzi.
                        weaponNameRet = availableWPs[ix + 2].ToLower();
                    }
                    catch (Exception)
                    {
                        weaponNameRet = null;
                    }
                }
            }

            if (weaponNameRet == null) // Cycle - reasign to first index
            {
                // This name is not lowercased, unlike the names picked in the loop.
                weaponNameRet = availableWPs[0];
            }

            TakeWeapon(weaponNameRet, _method);
        }

        public virtual void Reload()
        {
            WeaponBase curWeapon = GetComponent<CharacterMain>().currentWeapon;
            // Delegates to the current weapon.
            curWeapon.Reload();
        }

        void OnTriggerEnter(Collider other)
        {
            // Trigger messages are forwarded to the public handlers, which can also be called
            // directly.
            OnHideZoneEnter(other);
        }

        void OnTriggerExit(Collider other)
        {
            OnHideZoneExit(other);
        }

        /// <summary>
        /// Any HideZone becomes hidingPlace, but possibleHiding changes only for the character's
        /// fraction or Fraction.All. A foreign zone therefore records its place but keeps the
        /// previous cover type.
        /// </summary>
        public void OnHideZoneEnter(Collider other)
        {
            var zone = other.GetComponent<HideZone>();
            if (zone != null)
            {
                hidingPlace = other.gameObject;
                if (GetComponent<CharacterMain>().myFraction == zone.allowedFraction || zone.allowedFraction == Fraction.All)
                {
                    possibleHiding = zone.zoneIs;
                }
            }
        }

        public void OnHideZoneExit(Collider other)
        {
            // Runs for any trigger exit, not only HideZones. ForceUnhide starts HideProcess, whose
            // part before the first yield reads hidingPlace before it is cleared below.
            if (amIHiding)
            {
                ForceUnhide();
            }
            var zone = other.GetComponent<HideZone>();
            if (zone != null)
            {
                hidingPlace = null;
                possibleHiding = HidingPlaceType.none;
            }
        }

        /// <summary>
        /// Each call toggles hiding, because HideProcess flips amIHiding.
        /// </summary>
        public void Hide()
        {
            StartCoroutine(HideProcess());
        }

        public void ForceUnhide()
        {
            if (amIHiding)
            {
                if (possibleHiding == HidingPlaceType.none)
                { // It can be null because the player come out of the hideZone and the onTriggerExit method set the nul value
                    // Restores the cover type, since HideProcess exits at once when possibleHiding
                    // is none.
                    possibleHiding = cachedPossibleHiding;
                }
                if (myType == CharacterType.Player)
                {
                    MainController.instance.GetControllerByName("hide").SetHighLighted(false);
                }
                Hide();
            }
        }

        /// <summary>
        /// Locks the player controls, flips the hiding state and moves the body to the zone's
        /// "Anchor" or back to where it stood. After one second it restores the collider and
        /// unlocks controls according to the new state.
        /// </summary>
        protected IEnumerator HideProcess()
        {
            if (possibleHiding == HidingPlaceType.none)
            {
                yield break;
            }
            bool controllerTurnOn = false;
            // The type is kept for the collider restore after the wait, since a zone exit clears
            // possibleHiding meanwhile.
            HidingPlaceType hidingPlaceType = possibleHiding;
            if (myType == CharacterType.Player)
            {
                MainController.instance.SetControlActive("FireControl", controllerTurnOn);
                MainController.instance.SetControlActive("Reload", controllerTurnOn);
                MainController.instance.SetControlActive("ChangeWeapon", controllerTurnOn);
                MainController.instance.SetControlActive("Aim", controllerTurnOn);
                MainController.instance.SetControlActive("Hide", controllerTurnOn);
                MainController.instance.SetControlActive("Throw", controllerTurnOn);
                MainController.instance.TurnJoystic(controllerTurnOn);
            }

            amIHiding = !amIHiding;
            if (amIHiding)
            {
                cachedPossibleHiding = possibleHiding; // Number 1. It's used to exit from hiding state independently from hideZoneType
            }
            else
            {
                cachedPossibleHiding = HidingPlaceType.none; // Number 1
            }
            // The collider shrinks as hiding starts, but grows back only after the wait below,
            // using the saved hidingPlaceType.
            if (amIHiding)
            {
                ChangeCollider(amIHiding, possibleHiding);
            }
            if (myType == CharacterType.Player)
            {//To recalibrate ui windows
                SetupAnchors(false);
                MainController.instance.GetPlayerCameraObject().GetComponent<MainCameraLogic>().SetFovAngle(false);
            }

            if (!amIHiding && amIaiming)
            {
                //If we need to exit from hiding during the aiming => skip the hide animation
            }
            else
                animationController.HideAnimation(possibleHiding, amIHiding);

            // Aiming is cleared on entering and on leaving cover.
            amIaiming = false;

            if (myType == CharacterType.Player)
            { //To recalibrate ui windows  
                MainController.instance.GetControllerByName("aim").SetHighLighted(false);
            }

            if (amIHiding)
            {
                var HidingAnchor = hidingPlace.transform.Find("Anchor");
                var shootAnchor = hidingPlace.transform.Find("ShootAnchor");

                if (HidingAnchor != null)
                {
                    if (shootAnchor == null)
                    {
                        Debug.LogError("No shootAnchor in hiding place", false);
                    }
                    hideDestinationAnchor = new DestinationAnchor(HidingAnchor.transform.position);
                    fireDestinationAnchor = shootAnchor != null ? new DestinationAnchor(shootAnchor.transform.position) : null;
                    destinationAnchor = hideDestinationAnchor;

                    // Records the position before entering cover, so leaving glides back to it.
                    normalPositionDestinationAnchor = new DestinationAnchor(transform.position);
                    // Glides into cover over 0.5 s. The fire anchor is kept for
                    // ChangePlayerAimingState and stays null without a "ShootAnchor" child.
                    destinationAnchor.StartMoving(0.5f);
                }
                else
                {
                    destinationAnchor = null;
                    hideDestinationAnchor = null;
                    fireDestinationAnchor = null;
                }
            }
            else
            {
                var HidingAnchor = hidingPlace.transform.Find("Anchor");
                var shootAnchor = hidingPlace.transform.Find("ShootAnchor");

                if (HidingAnchor != null)
                {
                    if (shootAnchor == null)
                    {
                        Debug.LogError("No shootAnchor in hiding place", false);
                    }

                    // Reuses the anchor recorded on entry, so the character returns to where it
                    // stood.
                    destinationAnchor = normalPositionDestinationAnchor;
                    destinationAnchor.StartMoving(0.5f);

                }
                else
                {
                    destinationAnchor = null;
                }
            }

            yield return new WaitForSeconds(1);
            if (!amIHiding)
            {
                ChangeCollider(amIHiding, hidingPlaceType);
            }

            controllerTurnOn = true;
            if (myType == CharacterType.Player)
            {
                // While hiding, FireControl, the joystick and Throw stay off.
                if (!amIHiding) //Deny for his case
                {
                    MainController.instance.SetControlActive("FireControl", controllerTurnOn);
                }
                MainController.instance.SetControlActive("Reload", controllerTurnOn);
                MainController.instance.SetControlActive("ChangeWeapon", controllerTurnOn);
                MainController.instance.SetControlActive("Aim", controllerTurnOn);
                if (!amIHiding)
                    MainController.instance.TurnJoystic(controllerTurnOn); //Turn on if we are not hiding
                if (!amIHiding)
                    MainController.instance.SetControlActive("Throw", controllerTurnOn);
                MainController.instance.SetControlActive("Hide", controllerTurnOn);
            }
            yield return null;
        }

        /// <summary>
        /// Keeps the capsule's centre y and height, so leaving cover restores the exact shape.
        /// </summary>
        private class SavedCapsuleColliderParams
        {
            public float yOffset;
            public float height;
        }

        private SavedCapsuleColliderParams savedCapsuleColliderParams;

        /// <summary>
        /// Only Horizontal cover changes the capsule. Entering saves its shape and sets centre y to
        /// 0.5 and height to 1; leaving restores the saved values and drops them. For example, a
        /// saved height of 1.8 with centre 0.9 comes back as it was.
        /// </summary>
        private void ChangeCollider(bool _hiding, HidingPlaceType _hidingPlaceType)
        {
            if (_hidingPlaceType != HidingPlaceType.Horizontal)
                return;

            CapsuleCollider playersCollider = GetComponent<CapsuleCollider>();

            if (_hiding)
            {
                savedCapsuleColliderParams = new SavedCapsuleColliderParams() { yOffset = playersCollider.center.y, height = playersCollider.height };
                playersCollider.center = new Vector3(playersCollider.center.x, 0.5f, playersCollider.center.z);
                playersCollider.height = 1f;
            }
            else
            {
                playersCollider.center = new Vector3(playersCollider.center.x, savedCapsuleColliderParams.yOffset, playersCollider.center.z);
                playersCollider.height = savedCapsuleColliderParams.height;
                savedCapsuleColliderParams = null;
            }
        }

        /// <summary>
        /// In cover, aiming glides to the fire anchor and enables FireControl after 0.5 s of game
        /// time, while unaiming glides back to the hide anchor and disables it. Aim is switched off
        /// at once and comes back after the same delay.
        /// </summary>
        public virtual void ChangePlayerAimingState(bool _state)
        {
            //Should be owerloaded
            amIaiming = _state;

            if (myType == CharacterType.Player)
            {
                MainController.instance.GetControllerByName("aim").SetHighLighted(_state);
            }

            if (amIHiding)
            {
                if (myType == CharacterType.Player)
                    MainController.instance.SetControlActive("Aim", false);

                if (_state)
                {
                    if (fireDestinationAnchor != null)
                    {
                        destinationAnchor = fireDestinationAnchor;
                        // Passing 0 keeps the anchor's stored 0.5 s duration.
                        destinationAnchor.StartMoving(0);
                    }

                    if (myType == CharacterType.Player)
                        StartCoroutine(Extensions.WaitTime(this, 0.5f, delegate
                        {
                            MainController.instance.SetControlActive("FireControl", true);
                            MainController.instance.SetControlActive("Aim", true);
                        }, TimeType.GameTime));
                    // While hiding, this passes false, the same value HideProcess passes when
                    // leaving cover.
                    animationController.HideAnimation(possibleHiding, !amIHiding);
                }
                else
                {
                    if (hideDestinationAnchor != null)
                    {
                        destinationAnchor = hideDestinationAnchor;
                        destinationAnchor.StartMoving(0);
                    }

                    if (myType == CharacterType.Player)
                        StartCoroutine(Extensions.WaitTime(this, 0.5f, delegate
                        {
                            MainController.instance.SetControlActive("FireControl", false);
                            MainController.instance.SetControlActive("Aim", true);
                        }, TimeType.GameTime));
                    animationController.HideAnimation(possibleHiding, amIHiding);
                }
            }
        }

        /// <summary>
        /// Returns the angle between the look direction and its horizontal projection, negative
        /// when looking up. For example, a direction of (0, 1, 1) gives -45.
        /// </summary>
        public virtual float GetHorizontAimAngle()
        {
            if (eyeLookDirection.direction == Vector3.zero)
            {
                return 0;
            }
            else
            {
                // Draws a 30-unit ray in the Scene view.
                UnityEngine.Debug.DrawRay(eyeLookDirection.origin, eyeLookDirection.direction * 30);
                var projectedVector = Vector3.ProjectOnPlane(eyeLookDirection.direction, Vector3.up);
                var angle = Vector3.Angle(projectedVector, eyeLookDirection.direction) * (eyeLookDirection.direction.y > projectedVector.y ? -1 : 1);
                return angle;
            }
        }

        #region Loot
        /// <summary>
        /// Spawns money at once and, 0.3 s later, a loot prefab named after the dead foe's weapon.
        /// The weapon name is read now, so later changes to the weapon do not matter.
        /// </summary>
        private void PlaceLoot()
        {
            var characterMain = GetComponent<CharacterMain>();
            if (characterMain.myFraction != Fraction.Foe)
                return;

            //Get Weapon
            var playerCurWeapon = characterMain.currentWeapon;

            var weaponName = playerCurWeapon.weaponName;

            //Get Money
            int lootMoney = GetLootMoneyCount(characterMain);

            var goMoney = BornLoot("money");
            goMoney.GetComponent<LootItem>().SetMoneyCount(lootMoney);

            StartCoroutine(Extensions.WaitTime(this, 0.3f, delegate
            {
                BornLoot(weaponName);
            }, TimeType.GameTime));
        }

        private int GetLootMoneyCount(CharacterMain _characterMain)
        {
            // Integer Range excludes the upper bound, so the amount is 50 to 199; the argument is
            // not read.
            return UnityEngine.Random.Range(50, 200);
        }

        private GameObject BornLoot(string lootName)
        {
            string path = "prefabs/loot/" + lootName;
            // Loads the prefab from "prefabs/loot/" plus the name; each item is spawned 1.4 units
            // above the body and registered with the loot manager.
            var itemGameObj = ResourceManager.instance.GetResourceItemAsObject(path) as GameObject;

            // Instantiate
            var goLoot = Instantiate(itemGameObj, transform.position + Vector3.up * 1.4f, Quaternion.identity);

            // Add Manager
            MainInGameLogic.GetInstance().lootManager.AddLootItem(goLoot);

            return goLoot;
        }
        #endregion

        #region Inactive Action
        /// <summary>
        /// Waits out the dead time plus 0.1 s, lets WakeUp return the get-up animation length and
        /// waits for it. Only then does it restore physics, state and health; the state stays
        /// non-Active until the end, so FixedUpdate stays idle during the get-up.
        /// </summary>
        public virtual IEnumerator InactiveAction(float persDeadDelay, float reviveHealth)
        {
            yield return new WaitForSeconds(persDeadDelay + 0.1f);
            float delay = WakeUp();
            yield return new WaitForSeconds(delay);
            TurnInGamePhysic(true);
            characterState = CharacterStates.Active;
            GetComponent<CharacterMain>().SetHealth(reviveHealth);
            // A revived hero is immune for a while, so the foes do not kill him again at once.
            if (myType == CharacterType.Player) GetComponent<CharacterMain>().SetInvulnerabilityDelay();
        }

        /// <summary>
        /// Switches physics off (kinematic, no gravity or collisions) while the get-up animation
        /// plays, and returns that animation's duration.
        /// </summary>
        protected float WakeUp()
        {
            TurnRegDoll(false);
            TurnInGamePhysic(false);
            return animationController.GetUp();
        }
        #endregion
    }
#endregion
