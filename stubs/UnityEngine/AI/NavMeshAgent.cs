// Stand-in for UnityEngine.AI.NavMeshAgent (Unity is not here): the whole level is walkable, so the
// agent walks straight to its destination at its speed each frame, stops within stoppingDistance,
// and turns to face where it walks. Its path is that straight segment.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        [SerializeField] float speedValue = 3.5f;
        [SerializeField] float stopping;
        bool hasDestination;
        Vector3 target;

        static NavMeshAgent() { EngineLoop.EngineUpdate += TickAll; }
        NavMeshAgent() { agents.Add(this); }

        /// <summary>Metres per second.</summary>
        public float speed { get { return speedValue; } set { speedValue = value; } }
        public float stoppingDistance { get { return stopping; } set { stopping = value; } }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target;
            hasDestination = true;
            return true;
        }

        /// <summary>The straight way from here to the destination (no corners before a destination is set).</summary>
        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (hasDestination) { p.corners = new[] { transform.position, target }; p.status = NavMeshPathStatus.PathComplete; }
                return p;
            }
        }

        /// <summary>Puts the agent at once at the position; it keeps its destination.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            velocity = Vector3.zero;
            return true;
        }

        static void TickAll()
        {
            agents.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent a in agents.ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!hasDestination || dt <= 0f) return;
            Vector3 toTarget = target - transform.position;
            float left = toTarget.magnitude - stopping;
            if (left <= 0f) return;
            float step = Mathf.Min(speedValue * dt, left);
            if (step <= 0f) return;
            Vector3 direction = toTarget / toTarget.magnitude;
            transform.position += direction * step;
            velocity = direction * (step / dt);
            var flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    /// <summary>Stand-in for UnityEngine.AI.NavMeshPath: the corners of a way and whether it reaches its end.</summary>
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
