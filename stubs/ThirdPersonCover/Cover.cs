// Stand-in for the cover-shooter package's Cover (the package is outside code, not here): a cover
// object of the level, a box the size of its transform's scale (as a scaled cube). thisHZdirection
// points from the hiding side through the cover towards the danger (transform.forward when unset).
// Covers register themselves in CoverSearch.CoverCacher.
using UnityEngine;

namespace ThirdPersonCover
{
    public class Cover : MonoBehaviour
    {
        /// <summary>Covers this high or higher hide a standing character.</summary>
        public const float TallHeight = 1.5f;

        public Fraction allowedFraction = Fraction.All;
        public Vector3 thisHZdirection;

        void Awake()
        {
            if (thisHZdirection == Vector3.zero) thisHZdirection = transform.forward;
            CoverSearch.CoverCacher.goCoverCache[gameObject] = this;
        }

        void OnDestroy()
        {
            CoverSearch.CoverCacher.goCoverCache.Remove(gameObject);
        }

        /// <summary>Flat unit direction from the hiding side towards the danger.</summary>
        public Vector3 Forward
        {
            get
            {
                Vector3 flat = new Vector3(thisHZdirection.x, 0f, thisHZdirection.z).normalized;
                return flat == Vector3.zero ? Vector3.forward : flat;
            }
        }

        /// <summary>Along the cover, to the right of a character facing it.</summary>
        public Vector3 Right { get { return Vector3.Cross(Vector3.up, Forward); } }

        public float HalfWidth { get { return transform.lossyScale.x * 0.5f; } }

        public bool IsTall { get { return transform.lossyScale.y >= TallHeight; } }

        /// <summary>Signed distance along the cover from its middle: negative on the left.</summary>
        public float LateralOffset(Vector3 position)
        {
            return Vector3.Dot(position - transform.position, Right);
        }

        /// <summary>The nearest point of the cover's back face, at the position's height.</summary>
        public Vector3 GetClosestPointOnCover(Vector3 position)
        {
            float along = Mathf.Clamp(LateralOffset(position), -HalfWidth, HalfWidth);
            Vector3 point = transform.position + Right * along - Forward * (transform.lossyScale.z * 0.5f);
            return new Vector3(point.x, position.y, point.z);
        }
    }
}
