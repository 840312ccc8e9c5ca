// Stand-in for UnityEngine.GeometryUtility (Unity is not here): the camera's view volume as six planes
// facing inward (left, right, bottom, top, near, far) and the box-against-planes test.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position, forward = t.forward, right = t.right, up = t.up;
            Plane nearPlane = new Plane(forward, pos + forward * camera.nearClipPlane);
            Plane farPlane = new Plane(-forward, pos + forward * camera.farClipPlane);
            if (camera.orthographic)
            {
                Vector2 half = camera.HalfSizeAt(0f);
                return new[]
                {
                    new Plane(right, pos - right * half.x), new Plane(-right, pos + right * half.x),
                    new Plane(up, pos - up * half.y), new Plane(-up, pos + up * half.y),
                    nearPlane, farPlane,
                };
            }
            // The side planes pass through the camera; tangents of the half angles tilt them.
            Vector2 tan = camera.HalfSizeAt(1f);
            return new[]
            {
                new Plane(right + forward * tan.x, pos), new Plane(-right + forward * tan.x, pos),
                new Plane(up + forward * tan.y, pos), new Plane(-up + forward * tan.y, pos),
                nearPlane, farPlane,
            };
        }

        /// <summary>False when the box lies wholly behind one of the planes; true when it is inside or crosses them.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (p.GetDistanceToPoint(bounds.center) + reach < 0f) return false;
            }
            return true;
        }
    }
}
