using UnityEngine;

/// <summary>
/// The character's ragdoll. Turned on, it works out by itself when to act: while the character is
/// not active (dead or knocked out) its bones fall by physics and the animator lets go; otherwise
/// the bones follow the animation. Turned off, the bones always follow the animation.
/// </summary>
public class RagDollPhysX : MonoBehaviour
{
    bool turnedOn;
    bool limp;

    public void TurnRegDoll(bool state)
    {
        turnedOn = state;
        Apply();
    }

    void Update()
    {
        Apply();
    }

    void Apply()
    {
        RootCharacterController controller = GetComponent<RootCharacterController>();
        bool shouldBeLimp = turnedOn && controller != null && controller.characterState != CharacterStates.Active;
        if (shouldBeLimp == limp)
            return;
        limp = shouldBeLimp;
        foreach (Rigidbody bone in GetComponentsInChildren<Rigidbody>(true))
        {
            if (bone.gameObject != gameObject)
                bone.isKinematic = !limp;
        }
        Animator animator = GetComponent<Animator>();
        if (animator != null)
            animator.enabled = !limp;
    }
}
