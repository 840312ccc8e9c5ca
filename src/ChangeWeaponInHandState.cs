/*
 * Animator state behaviour that notifies the character's CharacterMotor each time its state is
 * entered, caching the motor after the first lookup.
 */
using UnityEngine;

public class ChangeWeaponInHandState : StateMachineBehaviour
{
    private ThirdPersonCover.CharacterMotor characterMotor;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterMotor == null)
        {
            characterMotor = animator.GetComponent<ThirdPersonCover.CharacterMotor>();
        }
        characterMotor.OnBeginWeaponChangeState();
    }
}
