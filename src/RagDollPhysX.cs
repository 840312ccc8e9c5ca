using UnityEngine;

/// <summary>
/// The character's ragdoll. On, the body's bones fall by physics and the animator lets go; off,
/// the bones follow the animation.
/// </summary>
public class RagDollPhysX : MonoBehaviour
{
    public void TurnRegDoll(bool state)
    {
        foreach (Rigidbody bone in GetComponentsInChildren<Rigidbody>(true))
        {
            if (bone.gameObject != gameObject)
                bone.isKinematic = !state;
        }
        Animator animator = GetComponent<Animator>();
        if (animator != null)
            animator.enabled = !state;
    }
}
