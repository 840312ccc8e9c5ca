// Stand-in for the geometry inside Unity's physics engine (Unity is not here): a collider in world
// space is either a round shape (a segment with a radius: a sphere when both ends meet, else a
// capsule) or an oriented box; ray hits, contacts and world bounds are computed on these shapes. The
// bodies are round, so a contact is round against round or against a box.
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        public bool isBox;
        public Vector3 a, b;          // round: the segment's ends
        public float radius;          // round: the radius
        public Vector3 center, half;  // box: the center and half extents along the box's own axes
        public Quaternion rotation;   // box: the orientation

        public static Shape Round(Vector3 a, Vector3 b, float radius) { return new Shape { a = a, b = b, radius = radius }; }
        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape { isBox = true, center = center, rotation = rotation, half = half };
        }

        public Bounds Bounds()
        {
            if (!isBox)
                return MinMax(Min(a, b) - Vector3.one * radius, Max(a, b) + Vector3.one * radius);
            Vector3 e = Abs(rotation * new Vector3(half.x, 0f, 0f)) + Abs(rotation * new Vector3(0f, half.y, 0f))
                + Abs(rotation * new Vector3(0f, 0f, half.z));
            return new Bounds(center, e * 2f);
        }

        static Bounds MinMax(Vector3 min, Vector3 max) { return new Bounds((min + max) * 0.5f, max - min); }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
        static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i, float length)
        {
            return i == 0 ? new Vector3(length, 0f, 0f) : i == 1 ? new Vector3(0f, length, 0f) : new Vector3(0f, 0f, length);
        }

        // ---------- rays (dir is a unit vector; a ray starting inside a shape does not hit it, as in Unity) ----------

        public bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return isBox ? RayBox(origin, dir, out distance, out normal) : RayRound(origin, dir, out distance, out normal);
        }

        // Slab test in the box's own frame.
        bool RayBox(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Quaternion inv = Quaternion.Inverse(rotation);
            Vector3 o = inv * (origin - center), d = inv * dir;
            float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
            int axis = -1; float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), h = Get(half, i);
                if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > h) return false; continue; }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); axis = i; side = di > 0f ? -1f : 1f; }
                leave = Math.Min(leave, Math.Max(t1, t2));
                if (enter > leave) return false;
            }
            if (axis < 0 || enter < 0f) return false;
            distance = enter;
            normal = rotation * Axis(axis, side);
            return true;
        }

        // The nearest of the two end spheres and the cylinder between them.
        bool RayRound(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity; normal = Vector3.zero;
            if ((origin - ClosestOnSegment(origin, a, b)).sqrMagnitude <= radius * radius) return false;
            RaySphere(origin, dir, a, ref distance, ref normal);
            RaySphere(origin, dir, b, ref distance, ref normal);
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 n = ab / len, m = origin - a;
                Vector3 dp = dir - n * Vector3.Dot(dir, n), mp = m - n * Vector3.Dot(m, n);
                float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(mp, dp), qc = Vector3.Dot(mp, mp) - radius * radius;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - (float)Math.Sqrt(disc)) / qa;
                    Vector3 p = origin + dir * t;
                    float along = Vector3.Dot(p - a, n);
                    if (t >= 0f && t < distance && along >= 0f && along <= len)
                    {
                        distance = t;
                        normal = (p - (a + n * along)).normalized;
                    }
                }
            }
            return !float.IsPositiveInfinity(distance);
        }

        void RaySphere(Vector3 origin, Vector3 dir, Vector3 c, ref float distance, ref Vector3 normal)
        {
            Vector3 m = origin - c;
            float qb = Vector3.Dot(m, dir), qc = Vector3.Dot(m, m) - radius * radius;
            float disc = qb * qb - qc;
            if (disc < 0f) return;
            float t = -qb - (float)Math.Sqrt(disc);
            if (t < 0f || t >= distance) return;
            distance = t;
            normal = (origin + dir * t - c) / radius;
        }

        // ---------- contacts: normal points from b's side to a's side, depth is how far they overlap ----------

        public static bool Contact(Shape s1, Shape s2, out Vector3 normal, out float depth)
        {
            if (!s1.isBox && !s2.isBox) return RoundRound(s1, s2, out normal, out depth);
            bool swap = s1.isBox;
            bool hit = RoundBox(swap ? s2 : s1, swap ? s1 : s2, out normal, out depth);
            if (swap) normal = -normal;
            return hit;
        }

        static bool RoundRound(Shape s1, Shape s2, out Vector3 normal, out float depth)
        {
            ClosestSegmentSegment(s1.a, s1.b, s2.a, s2.b, out Vector3 c1, out Vector3 c2);
            return Separate(c1 - c2, s1.radius + s2.radius, out normal, out depth);
        }

        static bool Separate(Vector3 diff, float reach, out Vector3 normal, out float depth)
        {
            float dist = diff.magnitude;
            normal = dist > 1e-6f ? diff / dist : Vector3.up;
            depth = reach - dist;
            return depth > 0f;
        }

        static bool RoundBox(Shape r, Shape box, out Vector3 normal, out float depth)
        {
            // The distance from a point of the segment to the box is convex along the segment:
            // a ternary search finds the segment's point nearest the box.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 30 && (r.b - r.a).sqrMagnitude > 1e-12f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (box.SqrDistance(Vector3.Lerp(r.a, r.b, m1)) <= box.SqrDistance(Vector3.Lerp(r.a, r.b, m2))) hi = m2; else lo = m1;
            }
            Vector3 p = Vector3.Lerp(r.a, r.b, (lo + hi) * 0.5f);
            Vector3 local = Quaternion.Inverse(box.rotation) * (p - box.center);
            Vector3 q = new Vector3(Mathf.Clamp(local.x, -box.half.x, box.half.x),
                Mathf.Clamp(local.y, -box.half.y, box.half.y), Mathf.Clamp(local.z, -box.half.z, box.half.z));
            if ((local - q).sqrMagnitude > 1e-12f) return Separate(box.rotation * (local - q), r.radius, out normal, out depth);
            // The segment reaches inside the box: out through the nearest face.
            int axis = 0; float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float room = Get(box.half, i) - Math.Abs(Get(local, i));
                if (room < least) { least = room; axis = i; }
            }
            normal = box.rotation * Axis(axis, Get(local, axis) >= 0f ? 1f : -1f);
            depth = r.radius + least;
            return true;
        }

        float SqrDistance(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - center);
            Vector3 outside = Max(Abs(l) - half, Vector3.zero);
            return outside.sqrMagnitude;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // The closest points of segments p1-q1 and p2-q2.
        static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s = 0f, t = 0f;
            if (a <= 1e-12f) t = e <= 1e-12f ? 0f : Mathf.Clamp01(f / e);
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) s = Mathf.Clamp01(-c / a);
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }
    }
}
