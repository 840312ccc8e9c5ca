// Stand-in for UnityEngine.Physics, RaycastHit, QueryTriggerInteraction and LayerMask (Unity is not
// here): ray and sphere queries against the live colliders' real shapes, filtered by layer mask
// (a bit per GameObject.layer) and by whether triggers count. Hits come back nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        /// <summary>Fills results with the nearest hits that fit and returns how many it wrote.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            int n = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        /// <summary>Fills results with the colliders touching the sphere and returns how many it wrote.</summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Shape sphere = Shape.Round(position, position, radius);
            int n = 0;
            foreach (Collider c in PhysicsWorld.colliders)
            {
                if (n == results.Length) break;
                if (Passes(c, layerMask, queryTriggerInteraction) && c.GetShape(out Shape s) && Shape.Contact(sphere, s, out _, out _))
                    results[n++] = c;
            }
            return n;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = ray.direction;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in PhysicsWorld.colliders)
                if (Passes(c, layerMask, query) && c.GetShape(out Shape s)
                    && s.Raycast(ray.origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit { hitCollider = c, point = ray.origin + dir * distance, normal = normal, distance = distance });
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // UseGlobal follows Unity's default setting "queries hit triggers".
        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction query)
        {
            return c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && query == QueryTriggerInteraction.Ignore);
        }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hitCollider; } }
        public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
        /// <summary>The hit Rigidbody's Transform, else the collider's, as in Unity.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : hitCollider != null ? hitCollider.transform : null;
            }
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own layer that the code asks for by name
        // (its layer settings are not here; "floor" takes the first user layer, 8).
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "floor" };

        /// <summary>The layer's index, or -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
        }
    }
}
