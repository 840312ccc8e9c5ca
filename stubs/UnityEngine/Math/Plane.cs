// Stand-in for UnityEngine.Plane (Unity is not here): the points p with Dot(normal, p) + distance == 0.
using System.Globalization;

namespace UnityEngine
{
    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Plane(Vector3 inNormal, float d)
        {
            normal = inNormal.normalized;
            distance = d;
        }

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // Signed distance: positive on the side the normal points to.
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F1})", normal, distance);
    }
}
