/*
 * Drives a NavMeshAgent toward a target on behalf of a hunter (a MobAI), and each frame writes its
 * own position into the hunter's currentDestinationPosition. Speed depends on the agent's distance
 * from the hunter and on whether its path bends. When the agent is far from the hunter and its
 * path looks wrong, it stands still and, after half a second, is warped onto the hunter. Nothing
 * runs until settings with a target and a hunter are assigned.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NavigationAgentScript : MonoBehaviour
{
    public bool stopFlag = false;
    public GameObject OWNER_FOR_DEBUG;

    public NavAgentSettings settings;

    private float warpTimer = 0;
    private const float MAX_WARP_TIMER = 0.5f;

    private NavMeshAgent agent;

    private const float MoveForWarpThreshold = 1f;
    private const float SQMoveForWarpThreshold = MoveForWarpThreshold * MoveForWarpThreshold;
    private const float TimerForWarpThreshold = 1f;
    private float thresholdTimer = 0;
    private Vector3 savedPosition;

    public class NavAgentSettings
    {
        public Transform target;
        public float speed;
        public MobAI hunter;
        public float maxDistance;
        public float minDistanceClose;
        
        /// <summary>
        /// A negative _minDistanceToClose, which is the default, takes the hunter's
        /// minDistanceTocloseMoveTarget instead.
        /// </summary>
        public NavAgentSettings(Transform _target, float _speed, MobAI _hunter, float _maxDistance, float _minDistanceToClose = -1f)
        {
            target = _target;
            speed = _speed;
            hunter = _hunter;
            maxDistance = _maxDistance;
            if (_minDistanceToClose < 0f)
            {
                minDistanceClose = _hunter.minDistanceTocloseMoveTarget;
            }
            else
            {
                minDistanceClose = _minDistanceToClose;
            }
        }
    };
    
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();

        Transform cube = transform.SearchHierarchyForChild("Cube", true);
        if (cube != null)
            Destroy(cube.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (settings == null)
            return;

        if (settings.target == null || settings.hunter == null)
            return;

        OWNER_FOR_DEBUG = settings.hunter.gameObject;

        Vector3 hunterPosition = settings.hunter.transform.position;

        if(agent.isOnNavMesh)
            agent.SetDestination(settings.target.position);

        // When the agent is far from the hunter and its path looks wrong, it stands still.
        // warpTimer holds the time this began, and -1 means no timer is running.
        if ((hunterPosition - transform.position).magnitude > settings.maxDistance)
        {
            if (!ValidateAgentMoveDirection())
            {
                agent.speed = 0f;
                // Example: the stuck state first seen at t=10 sets warpTimer to 10. At t=10.6 the
                // 0.5 s limit has passed, so the agent is warped onto the hunter and the timer
                // resets to -1.
                if (warpTimer > 0f)
                {
                    if (Time.time - warpTimer > MAX_WARP_TIMER)
                    {
                        warpTimer = -1f;
                        agent.Warp(settings.hunter.transform.position);
                    }
                }
                else
                {
                    warpTimer = Time.time;
                }
            }
            else
            {
                DropDownAgentSpeed();
            }
        }
        else
        {
            DropDownAgentSpeed();
        }

        settings.hunter.currentDestinationPosition = transform.position;

        // stopFlag overrides any speed chosen above.
        if (stopFlag)
        {
            agent.speed = 0f;
        }
    }

    private void DropDownAgentSpeed()
    {
        // The agent is not stuck now, so the next stuck period starts a fresh timer.
        warpTimer = -1f;
        if (ValidateAgentMoveDistance())
        {
            // Speed eases from settings.speed toward 0.01 as the agent gets farther from the
            // hunter. Lerp clamps t to 0..1, so from 1.49 units on the speed is 0.01. Example:
            // 0.74 units gives t = 0.5, which is halfway.
            float t = ((transform.position - settings.hunter.transform.position).magnitude + 0.01f) / 1.5f;
            agent.speed = Mathf.Lerp(settings.speed, 0.01f, t);
        }
        else
        {
            agent.speed = 0;
        }
    }

    public bool IsThisTarget(Transform _target)
    {
        if (settings == null)
            return false; 
        return settings.target == _target;
    }

    public void SetNewTarget(Transform _target, float _minDistanceToClose = -1f)
    {
        if (settings == null)
            return;
        
        settings.target = _target;
        if (_minDistanceToClose < 0f)
        {
            settings.minDistanceClose = settings.hunter.minDistanceTocloseMoveTarget;
        }
        else
        {
            settings.minDistanceClose = _minDistanceToClose;
        }
        agent.SetDestination(settings.target.position);
    }

    private bool ValidateAgentMoveDirection()
    {
        NavMeshPath path = agent.path;
        // A path that is not complete counts as valid, while a complete path with a single corner
        // does not.
        if (path.status == NavMeshPathStatus.PathComplete)
        {
            if (path.corners.Length > 1)
            {
                Vector3 vectToCorner0 = (path.corners[0] - settings.hunter.transform.position);
                Vector3 vectToCorner1 = (path.corners[1] - settings.hunter.transform.position);
                // Below 30 degrees the first two corners lie in a similar direction from the
                // hunter.
                float cornerAngle = Vector3.Angle(vectToCorner0, vectToCorner1);
                return cornerAngle < 30f;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    private bool ValidateAgentMoveDistance()
    {
        // Keep moving while the target is farther than minDistanceClose, or while the hunter's
        // VisibilityTargetCheck returns false.
        return (settings.target.transform.position - transform.position).magnitude > settings.minDistanceClose || !settings.hunter.VisibilityTargetCheck();
    }

    /// <summary>
    /// Called from outside. About once a second it compares the current position with the one saved
    /// last time and warps onto the hunter if the agent moved less than 1 unit. Squared lengths
    /// avoid a square root.
    /// </summary>
    public void OnMoveToTargetMissionUpdate()
    {
        if (Time.time - TimerForWarpThreshold > thresholdTimer)
        {
            if ((savedPosition - transform.position).sqrMagnitude < SQMoveForWarpThreshold)
            {
                agent.Warp(settings.hunter.transform.position);
            }

            savedPosition = transform.position;
            thresholdTimer = Time.time;
        }
    }
}
