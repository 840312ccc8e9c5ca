using UnityEngine.Events;

/// <summary>
/// Tells the player that the weapon trial has started.
/// </summary>
public class WeaponTrialModalWindow : ModalWindow
{
    public void choice1ButtonSimple(UnityAction okEvent)
    {
        Open(okEvent);
    }
}
