// Stand-in for UnityEngine.Rigidbody and CharacterJoint (Unity is not here): at each fixed step a
// body that is not kinematic falls by Physics.gravity (when useGravity), moves by its velocity and
// turns by its angular velocity; MovePosition/MoveRotation place the body at the next step.
// Velocities are not copied by Instantiate, as in Unity.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [NonSerialized] public Vector3 velocity;
        /// <summary>Radians per second, clamped to maxAngularVelocity at each step.</summary>
        [NonSerialized] public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        /// <summary>Off: the body's colliders take no part in contacts (queries still find them).</summary>
        public bool detectCollisions = true;
        public Vector3 centerOfMass = Vector3.zero;
        public float maxAngularVelocity = 7f;
        public float maxDepenetrationVelocity = 10f;
        Vector3? nextPosition;
        Quaternion? nextRotation;

        public Rigidbody() { PhysicsWorld.bodies.Add(this); }

        public void MovePosition(Vector3 position) { nextPosition = position; }
        public void MoveRotation(Quaternion rotation) { nextRotation = rotation; }

        internal void Step(float dt)
        {
            Transform t = transform;
            if (nextRotation != null) { t.rotation = nextRotation.Value; nextRotation = null; }
            if (nextPosition != null) { t.position = nextPosition.Value; nextPosition = null; }
            else if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * dt;
                t.position += velocity * dt;
            }
            if (isKinematic) return;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0f) t.rotation = Quaternion.AngleAxis(turn, angularVelocity) * t.rotation;
        }
    }

    public class CharacterJoint : Component { }
}
