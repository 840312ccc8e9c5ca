using UnityEngine.Events;

/// <summary>
/// Offers gang members for soft or hard money; a currency the player can't afford is not
/// tappable.
/// </summary>
public class BuyGangModalWindow : ModalWindow
{
    public void choice3ButtonsCheck(UnityAction softEvent, UnityAction hardEvent, UnityAction closeEvent, bool softMoneyCheck, bool hardMoneyCheck)
    {
        Open(softEvent, hardEvent, closeEvent);
        button1.interactable = softMoneyCheck;
        button2.interactable = hardMoneyCheck;
    }
}
