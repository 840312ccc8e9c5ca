/*
 * Animator state behaviour that forwards every update of its state to the character's
 * CharacterMotor, looking the motor up on the first update and caching it.
 */
using ThirdPersonCover;
using UnityEngine;

public class BeginNoneState : StateMachineBehaviour
{
    private CharacterMotor characterMotor;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterMotor == null)
        {
            characterMotor = animator.GetComponent<CharacterMotor>();
        }
        characterMotor.OnNoneStateUpdate();
    }
}
