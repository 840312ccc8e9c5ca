/*
 * Animator state behaviour that reports entry into its state to the AnimationController as Idle.
 */
using UnityEngine;

public class IdleAnimation : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<AnimationController>().ChangeActiveState(AnimationController.ActiveStates.Idle);
    }
}
