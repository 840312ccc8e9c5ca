using UnityEngine.Events;

/// <summary>
/// The market's yes/no purchase question.
/// </summary>
public class MainMenuModalWindow : ModalWindow
{
    public static MainMenuModalWindow Instance()
    {
        return FindObjectOfType<MainMenuModalWindow>();
    }

    public void choice2Buttons(UnityAction yesEvent, UnityAction noEvent)
    {
        Open(yesEvent, noEvent);
    }
}
