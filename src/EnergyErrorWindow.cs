using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells the player that there is no energy left.
/// </summary>
public class EnergyErrorWindow : ModalWindow
{
    public void choice1Button(UnityAction okEvent, Sprite icon, string message)
    {
        question.text = message;
        ShowIcon(icon);
        Open(okEvent);
    }
}
