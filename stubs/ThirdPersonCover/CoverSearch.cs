// Stand-in for the cover-shooter package's CoverSearch (the package is outside code, not here): the
// register of the level's covers (each Cover adds itself when it wakes and leaves when destroyed).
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
    }
}
