/*
 * Animator state behaviour that sets CharacterMotor's shotgun-reload flag while its state plays:
 * true on entry, false on exit.
 */
using UnityEngine;
using ThirdPersonCover;

public class ShotGunReloadState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<CharacterMotor>().SetShotGunReloadState(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<CharacterMotor>().SetShotGunReloadState(false);
    }
}
