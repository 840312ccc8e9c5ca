using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells the player that the connection failed.
/// </summary>
public class InAppConnectionFailedWindow : ModalWindow
{
    public void choice1ButtonSimpleWithIcon(UnityAction okEvent, Sprite icon)
    {
        ShowIcon(icon);
        Open(okEvent);
    }
}
