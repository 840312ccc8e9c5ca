/*
 * Drives a non-player character each frame by turning the current mission from AIMissionManager
 * into movement, view rotation and shooting input on RootCharacterController. Initialize must run
 * before anything else works: it gathers components, detaches the navigation anchor, builds the
 * visibility checker and mission manager, subscribes to shoot and death events, and starts the
 * Logic coroutine that re-chooses the mission every 0.5 to 0.8 seconds. Update then runs the
 * manager's per-frame work and, while the character is alive, calls ShootLogic, MoveLogic and
 * RotateLogic in that order. Movement follows a detached marker transform (moveTarget) that the
 * navigation anchor paths toward, and a dead aim target is dropped after each rotation pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[RequireComponent(typeof(RootCharacterController))]
[RequireComponent(typeof(CharacterMain))]
public class MobAI : MonoBehaviour {

    #region can be changed in inspector
    [Tooltip("displays current miss type for debug")]
    public AIMissionsType debugMissType;

    /// <summary>
    /// Beyond this range from the aim target the bot switches to forward-only movement (see
    /// Dont_Strafe_Move_Forward_Only).
    /// </summary>
    public float aimDistance = 20;

    public float minDistanceTocloseMoveTarget = 1f;

    /// <summary>
    /// Used both as the maximum range for firing and as the range handed to the visibility checker.
    /// </summary>
    public float FireDistance = 15f;

    public float minDistanceToAchieveAimTarget = 4f;

    public float maxDistanceFromDefendTarget;
    public float minDistanceFromDefendTarget;

    public float senseDistance = 1200;

    public float HidingPlacesRadius = 25;

    public Transform aimTarget;
    public Transform globalDefendOrFollowTarget;

    public float AngryDistance = 25;

    [SerializeField]
    public List<AIMissionManager.MissionsTypeWeight> missionsTypeWeight = new List<AIMissionManager.MissionsTypeWeight>();
    #endregion

    #region constants
    /// <summary>
    /// Radius around the current destination inside which the bot stops moving, and below which
    /// forward-only rotation looks at moveTarget instead.
    /// </summary>
    const float MOVE_CURRENTDESTINATIONTHRESHHOLD = 0.6f;
    /// <summary>
    /// Doubles as the per-axis dead zone in strafe movement and as the per-frame Lerp factor for
    /// the move vector.
    /// </summary>
    const float MOVE_THRESHHOLD = 0.1f;
    /// <summary>
    /// In forward-only mode the bot walks only while its view faces within this many degrees of the
    /// destination.
    /// </summary>
    const float MIN_ANGLE_THRESHHOLD = 30;
    const float MAX_NAV_ANCHOR_DISTANCE = 3f;
    const float persHeight = 1.8f;
#endregion

#region private variables

    /// <summary>
    /// Detached marker transform that the navigation anchor paths toward; it is repositioned rather
    /// than replaced.
    /// </summary>
    public Transform moveTarget { get; protected set; }
    Transform cachedTarget;
    Vector3 _currentDestinationPosition;
    RootCharacterController controller;
    CharacterMain characterMain;
    NavigationAgentScript navigationAnchor;
    Vector2 lerpedMoveControllerVector = Vector2.zero;

    BotViewController _botVewController;

    AIFireParam fireParams = new AIFireParam();

    VisibilityChecker visibilityChecker;

    AIMissionManager aiMissionManager;

    /// <summary>
    /// The transform last passed to SetNewTarget, or null after a position-only target; read only
    /// by IsMoveTargetIsGlobalDefendFollowTarget.
    /// </summary>
    Transform cachedMoveTarget;

    #endregion

    public Vector3 currentDestinationPosition {
        get {
            return _currentDestinationPosition;
        }
        set {
            // Every stored destination is flattened to the bot's current height, so later distance
            // and angle checks ignore vertical offset.
            _currentDestinationPosition = ToFlat(value);
        }
    }

    BotViewController botViewController {
        get {
            // Looked up and initialised once on first access, so Init runs a single time per bot.
            if(_botVewController == null) {
                _botVewController = GetComponentInChildren<BotViewController>();
                _botVewController.Init();
            }
            return _botVewController;
        }
    }

    public AIMissionItem GetCurrentMission() {

        // Returns the first queued mission, or null when the queue is empty; any exception,
        // including one from a manager not yet created by Initialize, also yields null.
        try {
            if(aiMissionManager.missions.Count > 0) {
                return aiMissionManager.missions[0];
            } else {
                return null;
            }
        } catch {
            return null;
        }

    }

	// Use this for initialization
	protected virtual void Start () {
        // The child named "Cone" becomes the move marker: it is detached so it stays put when the
        // bot moves, and its renderer is removed so it is invisible.
        moveTarget  = transform.SearchHierarchyForChild("Cone");
        moveTarget.SetParent(null);
        Destroy(moveTarget.GetComponent<Renderer>());
    }

    IEnumerator Logic() {

        while (true) {
            // The wait is re-rolled every cycle, so the interval between mission choices varies
            // between 0.5 and 0.8 seconds.
            float quant = UnityEngine.Random.Range(0.5f, 0.8f);

            try {
                // Any exception from mission selection is swallowed so the coroutine keeps
                // looping.
                aiMissionManager.ChooseMission();
            }
            catch {

            }

            yield return new WaitForSeconds(quant);
        }
    }

    void ShootLogic() {
        if (aimTarget == null)
            return;
        // The ray is thrown before any early exit, so visibility stays current even on frames when
        // firing is blocked.
        visibilityChecker.ThrowRay(aimTarget);
        if (!characterMain.cachedCharacterController.characterMotor.CheckCanToFire()) {
            return;
        }
        if (aiMissionManager.missions.Count < 1)
            return;
        // Shooting is allowed only during TargetShoot and MoveToTarget missions.
        if (aiMissionManager.missions[0].GetMissionType() != AIMissionsType.TargetShoot && aiMissionManager.missions[0].GetMissionType() != AIMissionsType.MoveToTarget) {
            return;
        }
        if ((aimTarget.position - transform.position).magnitude > FireDistance) {
            return;
        }
        if (!VisibilityTargetCheck())
            return;
        if (!fireParams.ShouldIShoot()) {
            return;
        }
        // The shot is pressed only when the gun points within 10 degrees of the visibility ray
        // that last reached the target.
        if(Vector3.Angle(visibilityChecker.visibilityRay.direction, characterMain.cachedCharacterController.characterMotor.Gun.Direction) < 10) {
            controller.ShootPressed();
        }
    }

    void SetupAimTarget() {
        visibilityChecker.SetupChecker(transform, aimTarget, FireDistance);
    }

    public bool VisibilityTargetCheck() {
        // With no aim target there is nothing to block, so the check reports visible.
        if(aimTarget == null) {
            return true;
        }
        bool isInVis = visibilityChecker.IsInVisibility();

        if (isInVis) {
            // A successful check hands the most recent ray that reached the target to the
            // controller as the firing ray.
            controller.SetFireRay(visibilityChecker.visibilityRay);
        }
        return isInVis;
    }

    void SetupVisualization() {
        
    }

    void Update() {
        // Controller is only set in Initialize, so the bot is inert until then.
        if(controller == null)
            return;

        if(aiMissionManager.missions.Count > 0) {
            debugMissType = aiMissionManager.missions[0].GetMissionType();
        }

        // Mission bookkeeping runs even when the character is not alive; only shooting, movement
        // and rotation are skipped.
        aiMissionManager.OneFrameOperation();

        if (controller.GetCurrentCharacterState() != CharacterStates.Alive) {
            return;
        }
        ShootLogic();
        MoveLogic();
        RotateLogic();

    }

    public void SetNewTarget(Transform _newTarget, float minDistance = -1) {
        // Only the position is copied once; moveTarget does not follow _newTarget afterwards.
        moveTarget.position = _newTarget.position;
        navigationAnchor.SetNewTarget(moveTarget, minDistance);
        cachedMoveTarget = _newTarget;
    }

    public void SetNewMoveTargetPosition(Vector3 _position, float minDistance = -1) {
        moveTarget.position = _position;
        navigationAnchor.SetNewTarget(moveTarget, minDistance);
        // Clearing the cached transform means position-only targets never count as the defend or
        // follow target.
        cachedMoveTarget = null;
    }

    void MoveLogic() {
        // Re-points the anchor at moveTarget whenever it is tracking something else.
        if(!navigationAnchor.IsThisTarget(moveTarget)) {
            navigationAnchor.SetNewTarget(moveTarget);
        }
        if(moveTarget != null) {
            // Destination in the bot's local space; z is forward and x is sideways.
            Vector3 directionToCurrentDestination = transform.InverseTransformPoint(currentDestinationPosition);
            Vector2 targetMoveVector;
            bool moveFlag = false;

            if(aiMissionManager.missions.Count > 0) {
                // These mission types request movement; any other type, or an empty queue, leaves
                // the bot standing.
                if (aiMissionManager.missions[0].GetMissionType() == AIMissionsType.MoveToTarget
                    || aiMissionManager.missions[0].GetMissionType() == AIMissionsType.SearchForHide
                    || aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Idle
                    || aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Wait)
                {
                    moveFlag = true;
                }

                if(aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Wait) {
                    // Wait missions still set moveFlag but tell the anchor to stop.
                    navigationAnchor.stopFlag = true;
                } else {
                    navigationAnchor.stopFlag = false;
                }

                if (aiMissionManager.missions[0].GetMissionType() == AIMissionsType.MoveToTarget
                    || aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Idle) {
                    navigationAnchor.OnMoveToTargetMissionUpdate();
                }
            }

            bool isInVis = visibilityChecker.IsInVisibility();

            // Movement is vetoed when the aim target is both closer than
            // minDistanceToAchieveAimTarget and visible, when the bot is inside
            // minDistanceFromDefendTarget of the defend target it is following, or when it is
            // within 0.6 of its destination.
            if (IsMeTooCloseAimTarget() && isInVis) {
                moveFlag = false;
            }

            if(IsMoveTargetIsGlobalDefendFollowTarget() && gameObject.Distance(globalDefendOrFollowTarget.gameObject) < minDistanceFromDefendTarget) {
                moveFlag = false;
            }
            if (directionToCurrentDestination.magnitude < MOVE_CURRENTDESTINATIONTHRESHHOLD) {
                moveFlag = false;
            }
            if (moveFlag) {
                if (Dont_Strafe_Move_Forward_Only()) {
                    directionToCurrentDestination = new Vector3(currentDestinationPosition.x - transform.position.x, 0, currentDestinationPosition.z - transform.position.z);
                    float angle = Vector3.Angle(botViewController.transform.forward, directionToCurrentDestination);
                    // Forward-only mode never strafes: it walks straight ahead only once
                    // RotateLogic has turned the view near the destination.
                    if (Mathf.Abs(angle) < MIN_ANGLE_THRESHHOLD) {
                        targetMoveVector = Vector2.up;
                    } else {
                        targetMoveVector = Vector2.zero;
                    }
                } else {
                    float x = 0, y = 0;
                    // Strafe mode uses only the sign of each local axis, e.g. local direction
                    // (0.05, 0, -2) gives x 0 (inside the 0.1 dead zone) and y -1, a pure backward
                    // input.
                    if (Mathf.Abs(directionToCurrentDestination.x) > MOVE_THRESHHOLD) {
                        x = Mathf.Sign(directionToCurrentDestination.x);
                    }
                    if (Mathf.Abs(directionToCurrentDestination.z) > MOVE_THRESHHOLD) {
                        y = Mathf.Sign(directionToCurrentDestination.z);
                    }
                    Vector2 moveVector = new Vector2(x, y);

                    targetMoveVector = moveVector;

                    // The input is built relative to the body transform, so it is rotated by the
                    // yaw difference between the view and the body before use.
                    float localToGlodalYAngle = Quaternion.FromToRotation(botViewController.transform.forward, transform.forward).eulerAngles.y;
                    targetMoveVector = moveVector.RotateByAngles(localToGlodalYAngle);
                }
            } else {
                targetMoveVector = Vector2.zero;
            }
            // Smoothing toward the target vector by 0.1 per frame: starting from zero toward
            // (0,1), the first frame gives 0.1, scaled to 0.15 for the controller.
            lerpedMoveControllerVector = Vector2.Lerp(lerpedMoveControllerVector, targetMoveVector, MOVE_THRESHHOLD);
            controller.SetMoveVector(lerpedMoveControllerVector*1.5f);
        }
    }

    bool IsMoveTargetIsGlobalDefendFollowTarget() {
        // True only when the last transform target is the non-null global defend or follow target.
        if (cachedMoveTarget == null)
            return false;
        if(globalDefendOrFollowTarget != null && cachedMoveTarget == globalDefendOrFollowTarget) {
            return true;
        }
        return false;
    }

    void RotateLogic() {
        AIMissionsType curMissionType = AIMissionsType.Idle;
        if (aiMissionManager.missions.Count > 0) {
            curMissionType = aiMissionManager.missions[0].GetMissionType();
        }

        // Rotation happens only in the mission types listed in IsAICanToRotateInMission plus Wait.
        if (IsAICanToRotateInMission(curMissionType) || curMissionType == AIMissionsType.Wait) {
            Quaternion rotation;
            Vector3 botViewControllerPos = botViewController.transform.position;

            Vector3 diffToLookTarget;
            // Forward-only mode faces the flattened destination, falling back to moveTarget once
            // the destination is within 0.6.
            if (Dont_Strafe_Move_Forward_Only()) {
                diffToLookTarget = new Vector3(currentDestinationPosition.x - botViewControllerPos.x, 0, currentDestinationPosition.z - botViewControllerPos.z);
                if (diffToLookTarget.magnitude < MOVE_CURRENTDESTINATIONTHRESHHOLD) {
                    diffToLookTarget = new Vector3(moveTarget.transform.position.x - botViewControllerPos.x, 0, moveTarget.transform.position.z - botViewControllerPos.z);
                }
            }
            else if(aimTarget == null) {
                diffToLookTarget = new Vector3(moveTarget.transform.position.x - botViewControllerPos.x, 0, moveTarget.transform.position.z - botViewControllerPos.z); // try to look where we run
            }
            else {
                // With an aim target in range the view aims at a point 1.8 above the target's
                // position, including pitch.
                diffToLookTarget = aimTarget.position + Vector3.up * persHeight - botViewControllerPos;
            }

            if(curMissionType == AIMissionsType.Wait) {
                // Wait overrides every earlier choice and faces the move marker.
                diffToLookTarget = new Vector3(moveTarget.transform.position.x - botViewControllerPos.x, 0, moveTarget.transform.position.z - botViewControllerPos.z);
            }

            // Skips the update rather than passing a zero vector to LookRotation.
            if (diffToLookTarget != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(diffToLookTarget);
                botViewController.SetBotViewDirection(rotation.eulerAngles);
                // The anchor receives only the yaw, so the body stays upright while the view may
                // pitch.
                controller.GetAnchor().rotation = Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);
            }
        }
        SetEyeLookDirection();

        try {
            // Clears the aim target once its registered state is Dead; an exception during the
            // lookup also clears it.
            if(aimTarget != null 
                && MainInGameLogic.GetInstance().mainvariables.destroyableObjects[aimTarget.gameObject].GetCurrentCharacterState() == CharacterStates.Dead) {
                aimTarget = null;
            }
        } catch {
            aimTarget = null;
        }

    }

    bool IsAICanToRotateInMission(AIMissionsType _mission) {
        switch (_mission) {
            case AIMissionsType.SearchForHide:
            case AIMissionsType.MoveToTarget:
            case AIMissionsType.TargetShoot:
            case AIMissionsType.AimFromHide:
            case AIMissionsType.Idle:
                return true;
            default:
                return false;
        }
    }

    void SetEyeLookDirection() {
        if(Dont_Strafe_Move_Forward_Only()) {
            // In forward-only mode the eye ray is set to a zero ray.
            characterMain.cachedCharacterController.eyeLookDirection = new Ray(Vector3.zero, Vector3.zero);
        }
        else {
            
            // Eyes sit 1 unit above the position and look either straight ahead or at the aim
            // target's mid-height, 0.9 above its position.
            Vector3 lookPos = transform.position + Vector3.up;
            Vector3 lookDirection = lookPos + transform.forward;
            if (aimTarget != null) {
                lookDirection = aimTarget.transform.position + Vector3.up * persHeight/2;
            }

            characterMain.cachedCharacterController.eyeLookDirection = new Ray(lookPos, lookDirection-lookPos);
        }

    }

    bool Dont_Strafe_Move_Forward_Only() {
        // Being in cover always allows strafing, regardless of the aim target.
        if (characterMain.cachedCharacterController.characterMotor.IsInCover) {
            return false;
        }
        if (aimTarget == null)
            return true;
        if (( aimTarget.transform.position - transform.position).magnitude > aimDistance) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Must be called before the bot acts: it sets the controller that Update checks and creates
    /// the manager and checker the other methods use.
    /// </summary>
    public void Initialize() {
        controller = GetComponent<RootCharacterController>();
        characterMain = GetComponent<CharacterMain>();

        float moveSpeedMaxVal = controller.moveSpeed.y;
        navigationAnchor = transform.Find("NavigationAnchor").GetComponent<NavigationAgentScript>();
        if(navigationAnchor == null) {
            Debug.LogError("No navigation anchor here");
        }

        // The settings capture whatever moveTarget holds at this moment; ReInitMoveTarget rebuilds
        // them from the current value.
        navigationAnchor.settings = new NavigationAgentScript.NavAgentSettings(moveTarget, moveSpeedMaxVal, this, MAX_NAV_ANCHOR_DISTANCE);
        // Detached so the anchor moves independently of the bot's transform.
        navigationAnchor.transform.SetParent(null);
        visibilityChecker = new VisibilityChecker();
        SetupAimTarget();
        controller.OnShoot += OnShoot;
        aiMissionManager = new AIMissionManager(gameObject);
        // On death DestroyAI removes the helper objects and disables this component.
        controller.OnDie += DestroyAI;
        StartCoroutine(Logic());
    }

    void ReInitMoveTarget() {
        float moveSpeedMaxVal = controller.moveSpeed.y;
        navigationAnchor.settings = new NavigationAgentScript.NavAgentSettings(moveTarget, moveSpeedMaxVal, this, MAX_NAV_ANCHOR_DISTANCE);
    }


    Vector3 GetDestination(Transform _target) {
        return ToFlat(_target.transform.position);
    }

    Vector3 ToFlat(Vector3 _in) {
        return new Vector3(_in.x, transform.position.y, _in.z);
    }

    void OnDestroy() {

    }

    public void OnShoot() {
        // Counts shots for the burst limit in AIFireParam.
        fireParams.currentShotCount++;
    }

    public bool IsCloseToFire() {
        if(aimTarget == null) {
            return false;
        }
        if((aimTarget.transform.position - transform.position).magnitude > FireDistance) {
            return false;
        }
        return true;
    }

    public bool DoICanToSeeTheTarget() {
        return VisibilityTargetCheck();
    }

    public bool IsMeTooCloseAimTarget() {
        if (aimTarget == null) {
            return false;
        }

        // Strictly closer than minDistanceToAchieveAimTarget counts as too close; a missing target
        // never does.
        return transform.gameObject.Distance(aimTarget.gameObject) < minDistanceToAchieveAimTarget;
    }

    /// <summary>
    /// Limits firing to bursts separated by pauses.
    /// </summary>
    public class AIFireParam {
        public int minRoundsToFire = 3;
        public int maxRoundsToFire = 5;
        public int currentBurstCount = 0;
        public int maxBurstCount = 3;
        public float delayBetweenBursts = 2f;
        public float delayafterBursts = 2f;
        public int currentShotCount = 0;

        private float timer = 0;

        public bool ShouldIShoot() {
            // The pause is re-rolled on every call, so the bot fires only when the time since the
            // last burst ended exceeds a fresh random value between 1.5 and 2.5 seconds.
            delayBetweenBursts = UnityEngine.Random.Range(1.5f, 2.5f);
            if(timer + delayBetweenBursts > Time.time) {
                return false;
            }

            MinMax shotCount = GetShotCount();
            // The integer Random.Range excludes its maximum, so with 3 and 5 the limit is 3 or 4,
            // re-rolled each call; exceeding it resets the count and starts the pause.
            int allowedShotCount = UnityEngine.Random.Range((int)shotCount.min, (int)shotCount.max);
            if(currentShotCount > allowedShotCount) {
                currentShotCount = 0;
                timer = Time.time;
                return false;
            }

            return true;
        }

        MinMax GetShotCount() {
            return new MinMax() {
                min = minRoundsToFire,
                max = maxRoundsToFire
            };
        }


    }

    public void DestroyAI() {
        // Destroys the objects the bot detached or owns separately, then disables the component so
        // Update stops.
        Destroy(navigationAnchor.gameObject);
        Destroy(botViewController.gameObject);
        Destroy(moveTarget.gameObject);
        this.enabled = false;

    }

    /// <summary>
    /// Tracks whether the hunter can see its target, tolerating brief occlusion with a miss
    /// counter.
    /// </summary>
    class VisibilityChecker {

        /// <summary>
        /// Target counts as visible until this many consecutive blocked rays have been recorded.
        /// </summary>
        const int MAXCOUNTER = 10;

        public Ray visibilityRay { get; private set; }

        float maxDistance = 0;

        Transform hunter;
        Transform target;

        int counter = MAXCOUNTER;

        Service.HitsSorter hitsorter = new Service.HitsSorter();

        RaycastHit[] hits = new RaycastHit[8];


        public bool IsInVisibility() {
            
            // A counter at MAXCOUNTER means unseen; it drops to 0 on a clear hit and climbs by one
            // per blocked ray, so visibility survives up to 9 blocked rays in a row.
            if(counter >= MAXCOUNTER) {
                return false;
            }

            return true;
        }

        public void SetupChecker(Transform _hunter, Transform _target, float _distance = 40f) {
            counter = MAXCOUNTER;
            hunter = _hunter;
            target = _target;
            maxDistance = _distance;
        }

        public void ThrowRay(Transform _target, GameObject RayCaster = null) {
            // Switching targets resets to unseen until a ray reaches the new one.
            if (_target != target) {
                this.target = _target;
                counter = MAXCOUNTER;
            }
            if (hunter == null || target == null)
                return;
            // Half of 1.7 gives 0.85 upward; the origin uses 0.85 times 1.7, about 1.445 above the
            // hunter.
            var aiHeight = Vector3.up * 1.7f / 2;

            // Random jitter of up to 0.3 sideways and 0 to 0.6 upward spreads successive rays over
            // the target's body.
            var maxShift = new Vector3(UnityEngine.Random.Range(-.3f, .3f), UnityEngine.Random.Range(0f, .6f), UnityEngine.Random.Range(-.3f, .3f));
            var endPoint = target.position + maxShift + aiHeight;
            var location = endPoint - hunter.position - aiHeight*1.7f;
            // The origin is nudged 0.14 along the ray direction.
            var ray = new Ray(hunter.position + aiHeight*1.7f + (location).normalized * 0.14f, location);

            UnityEngine.Debug.DrawRay(hunter.position + aiHeight * 1.7f + (location).normalized * 0.14f, location, Color.green);
            // At most 8 hits are recorded, sorted with hitsorter so the loop inspects them in that
            // order.
            int hitCount = Physics.RaycastNonAlloc(ray, hits);
            
            Array.Sort(hits, 0, hitCount, hitsorter);

            for (int i = 0; i < hitCount; i++) {
                var hit = hits[i];
                // Hits on the hunter's own hierarchy are ignored; the first other hit decides the
                // outcome.
                if (hit.transform.root == hunter.root) {
                    continue;
                }

                // The hit's root must be the target transform itself, so a target that is not a
                // root transform never counts as seen.
                if (hit.transform.root == target) {
                    counter = 0;
                    visibilityRay = ray;
                    break;
                } else {
                    counter++;
                    break;
                }
            }
        }
    }
}
