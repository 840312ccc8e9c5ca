using UnityEngine.Events;

/// <summary>
/// Offers ammo for soft money; the buy is not tappable when the player can't afford it.
/// </summary>
public class BuyAmmoModalWindow : ModalWindow
{
    public void choice2ButtonsCheck(UnityAction softEvent, UnityAction closeEvent, bool softMoneyCheck)
    {
        Open(softEvent, closeEvent);
        button1.interactable = softMoneyCheck;
    }
}
