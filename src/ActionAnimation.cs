/*
 * Animator state behaviour that reports entry into the action state to the character's
 * AnimationController.
 */
using System;
using UnityEngine;

public class ActionAnimation : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<AnimationController>().ChangeActiveState(AnimationController.ActiveStates.Action);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A negative SpeedMultiplier plays the clip backwards, as HideWeaponAnimation does; a
        // normalized time below 0 means it has run past its start.
        if(stateInfo.speedMultiplier<0 && stateInfo.normalizedTime < 0)
        {
            animator.gameObject.GetComponent<AnimationController>().ChangeActiveState(AnimationController.ActiveStates.Idle);
            Debug.Log(stateInfo.normalizedTime.ToString());
        }
    }
}
