/*
 * Turns the ragdoll off on Start, using the RagDollPhysX found in Awake.
 */
using UnityEngine;

public class DebugCharacterScript : MonoBehaviour
{
    private RagDollPhysX ragDollPhysX;

    private void Awake()
    {
        ragDollPhysX = GetComponent<RagDollPhysX>();
    }

    void Start()
    {
        ragDollPhysX.TurnRegDoll(false);
    }
}
