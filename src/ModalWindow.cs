using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A modal panel with up to three choice buttons. Opening it shows the panel with the buttons it
/// was given; a tap on one runs that choice and closes the panel.
/// </summary>
public class ModalWindow : MonoBehaviour
{
    public GameObject modalPanelObject;
    public Button button1;
    public Button button2;
    public Button button3;
    public Text question;
    public Image iconImage;

    protected void Open(params UnityAction[] choices)
    {
        Button[] buttons = { button1, button2, button3 };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.RemoveAllListeners();
            buttons[i].interactable = true;
            buttons[i].gameObject.SetActive(i < choices.Length);
            if (i < choices.Length)
            {
                buttons[i].onClick.AddListener(choices[i]);
                buttons[i].onClick.AddListener(Close);
            }
        }
        modalPanelObject.SetActive(true);
    }

    protected void ShowIcon(Sprite icon)
    {
        iconImage.sprite = icon;
        iconImage.gameObject.SetActive(true);
    }

    public void Close()
    {
        modalPanelObject.SetActive(false);
    }
}
