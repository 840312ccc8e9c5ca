using UnityEngine.Events;

/// <summary>
/// The level's yes/no question; the question is a localization key.
/// </summary>
public class InGameGUIModalWindow : ModalWindow
{
    public static InGameGUIModalWindow Instance()
    {
        return FindObjectOfType<InGameGUIModalWindow>();
    }

    public void choice2Buttons(string questionKey, UnityAction yesEvent, UnityAction noEvent)
    {
        question.text = Localization.value(questionKey);
        Open(yesEvent, noEvent);
    }
}
