// Stand-in for UnityStandardAssets.ImageEffects (Unity's standard image effects are not here): camera
// effects that the settings switch on and off through `enabled`; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomAndFlares : MonoBehaviour
    {
    }

    public class ContrastEnhance : MonoBehaviour
    {
    }
}
