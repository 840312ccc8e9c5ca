// Stand-in for the cover-shooter package's CoverSearch (the package is outside code, not here): the
// register of the level's covers (each Cover adds itself when it wakes and leaves when destroyed)
// and the search for the cover whose zone holds a position.
using System.Collections.Generic;
using UnityEngine;

namespace ThirdPersonCover
{
    public static class CoverSearch
    {
        public static class CoverCacher
        {
            public static readonly Dictionary<GameObject, Cover> goCoverCache = new Dictionary<GameObject, Cover>();

            public static Cover GetCoverFromGameObject(GameObject go)
            {
                Cover cover;
                return go != null && goCoverCache.TryGetValue(go, out cover) ? cover : null;
            }
        }

        /// <summary>The cover whose zone holds the position, the one with the nearest face; null if none.</summary>
        public static Cover FindCover(Vector3 position)
        {
            Cover best = null;
            float bestDistance = float.PositiveInfinity;
            foreach (Cover cover in CoverCacher.goCoverCache.Values)
            {
                if (cover == null || !cover.isActiveAndEnabled || !cover.IsInZone(position)) continue;
                float distance = Vector3.Distance(cover.GetClosestPointOnCover(position), position);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = cover;
                }
            }
            return best;
        }
    }
}
