// Stand-in for UnityEngine.Camera (Unity is not here): nothing is drawn, but the projection is real:
// screen and world points convert through the camera's position, rotation, field of view (or
// orthographic size) and the screen's aspect, as in Unity (the camera looks along its local +Z).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float fov = 60f;
        [SerializeField] float near = 0.3f;
        [SerializeField] float far = 1000f;
        [SerializeField] bool ortho;
        [SerializeField] float orthoSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get { return fov; } set { fov = value; } }
        public float nearClipPlane { get { return near; } set { near = value; } }
        public float farClipPlane { get { return far; } set { far = value; } }
        public bool orthographic { get { return ortho; } set { ortho = value; } }
        /// <summary>Half the view's height in world units, for an orthographic camera.</summary>
        public float orthographicSize { get { return orthoSize; } set { orthoSize = value; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>Half the view's height and width at a distance along the view direction.</summary>
        internal Vector2 HalfSizeAt(float depth)
        {
            float halfHeight = ortho ? orthoSize : depth * (float)System.Math.Tan(fov * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>Pixels from the bottom left, z = distance along the view direction.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSizeAt(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * pixelWidth, (local.y / half.y + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The world point at pixel (x, y) and distance z along the view direction.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSizeAt(position.z);
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * half.x, (position.y / pixelHeight * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
