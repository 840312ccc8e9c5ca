/*
 * Keeps a language dropdown in step with Localization.language and forwards the user's choice to
 * the main menu view, with index 0 meaning "RU" and index 1 meaning "EN".
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageDropdownListener : MonoBehaviour
{

    public MainMenuView menuView;
    IMainMenuView view;
    public Dropdown dropdown;
    public Text label;


    private void Start()
    {
        view = menuView;
        // The listener is added before the starting value is set, so the Dropdown's value setter
        // fires it when the index changes, sending the current language back to the view.
        dropdown.onValueChanged.AddListener((_) => myDropdownValueChangedHandler(dropdown));
        if (Localization.language == "RU")
        {
            dropdown.value = 0;
            label.text = "Русский";
        }
        else
        {
            dropdown.value = 1;
            label.text = "English";
        }
            
    }
    /// <summary>
    /// Runs when the component is destroyed, so the dropdown no longer calls it.
    /// </summary>
    private void OnDestroy()
    {
        dropdown.onValueChanged.RemoveAllListeners();
    }

    void myDropdownValueChangedHandler(Dropdown target)
    {
        string selectedLanguage = string.Empty;
        // Any index other than 0 or 1 sends an empty string.
        if (target.value == 0)
            selectedLanguage = "RU";
        if (target.value == 1)
            selectedLanguage = "EN";
        view.languageChanged(selectedLanguage);
        Debug.Log("selected: " + target.value);
    }

    public void SetDropdownIndex(int index)
    {
        dropdown.value = index;
    }
}
