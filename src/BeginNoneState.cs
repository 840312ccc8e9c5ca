using ThirdPersonCover;
using UnityEngine;

public class BeginNoneState : StateMachineBehaviour
{
    private CharacterMotor component;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    /// <summary>
    /// Caches CharacterMotor on first update and forwards every update of this state to it.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (component == null)
        {
            component = animator.GetComponent<CharacterMotor>();
        }
        component.OnNoneStateUpdate();
    }
}
