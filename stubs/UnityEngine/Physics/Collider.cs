// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity is not
// here): each collider is real geometry placed by its Transform's world position, rotation and
// lossyScale. A collider takes part in queries and contacts while it is enabled and its GameObject
// is active; it joins the physics world's list when made and leaves it when destroyed.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { PhysicsWorld.colliders.Add(this); }

        /// <summary>The Rigidbody on this GameObject or the nearest parent, as in Unity.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                {
                    var body = t.go.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds { get { return GetShape(out Shape s) ? s.Bounds() : new Bounds(transform.position, Vector3.zero); } }

        internal bool Live { get { return Alive(this) && enabled && go != null && go.activeInHierarchy; } }

        // A plain Collider (added through RequireComponent) has no shape and is never hit.
        internal virtual bool GetShape(out Shape shape) { shape = default(Shape); return false; }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool GetShape(out Shape shape)
        {
            Transform t = transform;
            shape = Shape.Box(t.TransformPoint(center), t.rotation, Shape.Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool GetShape(out Shape shape)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale, c = t.TransformPoint(center);
            shape = Shape.Round(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The capsule's axis: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override bool GetShape(out Shape shape)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
            float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y);
            float r = radius * across;
            float halfSegment = Math.Max(height * Math.Abs(along) * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(center), w = t.rotation * axis * halfSegment;
            shape = Shape.Round(c - w, c + w, r);
            return true;
        }
    }
}
