using UnityEngine;

public class ChangeWeaponInHandState : StateMachineBehaviour
{
    private ThirdPersonCover.CharacterMotor component;

    /// <summary>
    /// Looks up CharacterMotor once, then reports each entry into the weapon-change state.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (component == null)
        {
            component = animator.GetComponent<ThirdPersonCover.CharacterMotor>();
        }
        component.OnBeginWeaponChangeState();
    }
}
