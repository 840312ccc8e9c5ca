// Stand-in for Unity's physics simulation step and UnityEngine.Collision (Unity is not here). At
// each fixed step (EngineLoop.PhysicsStep): bodies move, then every overlapping pair of live
// colliders with a Rigidbody on at least one side is found. A pair with a trigger gets
// OnTriggerEnter/Stay/Exit(Collider); a solid pair with a non-kinematic body gets
// OnCollisionEnter/Stay/Exit(Collision), and the non-kinematic body is pushed out of the other
// collider, losing its speed into the surface (and some sliding speed to friction). Messages go to
// the MonoBehaviours on the collider's GameObject and on its Rigidbody's GameObject when that differs.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        const float Friction = 0.6f;
        static Dictionary<(int, int), Pair> touching = new Dictionary<(int, int), Pair>();

        class Pair { public Collider a, b; public Rigidbody bodyA, bodyB; public bool trigger; }
        struct Entry { public Collider collider; public Shape shape; public Bounds bounds; public Rigidbody body; }

        static PhysicsWorld() { EngineLoop.PhysicsStep += Step; }

        static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody body in bodies.ToArray())
                if (body.gameObject.activeInHierarchy) body.Step(dt);

            Dictionary<(int, int), Pair> now = FindPairs();
            foreach (var pair in now) Send(pair.Value, touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
            // A pair that ends because a side was disabled, deactivated or destroyed gets no Exit, as in Unity.
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live) Send(pair.Value, "Exit");
            touching = now;
        }

        static Dictionary<(int, int), Pair> FindPairs()
        {
            var live = new List<Entry>();
            foreach (Collider c in colliders)
            {
                if (!c.Live || !c.GetShape(out Shape shape)) continue;
                Rigidbody body = c.attachedRigidbody;
                if (body != null && !body.detectCollisions) continue;
                live.Add(new Entry { collider = c, shape = shape, bounds = shape.Bounds(), body = body });
            }
            var now = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                Entry e1 = live[i];
                if (e1.body == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Entry e2 = live[j];
                    if (j == i || (e2.body != null && j < i) || e1.body == e2.body || !Touch(e1.bounds, e2.bounds)) continue;
                    bool trigger = e1.collider.isTrigger || e2.collider.isTrigger;
                    bool dynamic1 = !e1.body.isKinematic, dynamic2 = e2.body != null && !e2.body.isKinematic;
                    if (!trigger && !dynamic1 && !dynamic2) continue;
                    if (!Shape.Contact(e1.shape, e2.shape, out Vector3 normal, out float depth)) continue;
                    // Parts of one character (its capsule and its ragdoll bones) do not push each other apart.
                    if (!trigger && e1.collider.transform.root != e2.collider.transform.root)
                    {
                        if (dynamic1) PushOut(e1.body, normal, dynamic2 ? depth * 0.5f : depth);
                        if (dynamic2) PushOut(e2.body, -normal, dynamic1 ? depth * 0.5f : depth);
                    }
                    int id1 = e1.collider.GetInstanceID(), id2 = e2.collider.GetInstanceID();
                    now[id1 < id2 ? (id1, id2) : (id2, id1)] =
                        new Pair { a = e1.collider, b = e2.collider, bodyA = e1.body, bodyB = e2.body, trigger = trigger };
                }
            }
            return now;
        }

        static bool Touch(Bounds p, Bounds q)
        {
            Vector3 pMin = p.min, pMax = p.max, qMin = q.min, qMax = q.max;
            return pMin.x <= qMax.x && qMin.x <= pMax.x && pMin.y <= qMax.y && qMin.y <= pMax.y && pMin.z <= qMax.z && qMin.z <= pMax.z;
        }

        // Moves the body out along the normal and takes away its speed into the surface; friction
        // takes up to 0.6 of that lost speed from its sliding speed.
        static void PushOut(Rigidbody body, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into >= 0f) return;
            Vector3 slide = body.velocity - normal * into;
            float slow = Friction * -into;
            body.velocity = slide.magnitude <= slow ? Vector3.zero : slide - slide.normalized * slow;
        }

        static void Send(Pair p, string phase)
        {
            if (p.trigger)
            {
                Notify(p.a, p.bodyA, "OnTrigger" + phase, p.b);
                Notify(p.b, p.bodyB, "OnTrigger" + phase, p.a);
            }
            else
            {
                Notify(p.a, p.bodyA, "OnCollision" + phase, new Collision(p.b, p.bodyB));
                Notify(p.b, p.bodyB, "OnCollision" + phase, new Collision(p.a, p.bodyA));
            }
        }

        static void Notify(Collider self, Rigidbody body, string message, object arg)
        {
            SendTo(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) SendTo(body.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            if (!Object.Alive(go)) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (Object.Alive(mb)) Messages.Send(mb, message, arg);
        }
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other side of the contact.</summary>
    public class Collision
    {
        internal Collision(Collider collider, Rigidbody rigidbody) { this.collider = collider; this.rigidbody = rigidbody; }
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
