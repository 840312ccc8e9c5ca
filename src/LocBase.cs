/*
 * A text label that shows the translation of key followed by additionalText, refreshed on every
 * onLanguageChange between Awake and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocBase : MonoBehaviour
{
    [HideInInspector]
    public Text textComponent;
    [Header("Localization")]
    public string key = "key";
    [HideInInspector]
    public string translation;
    public string additionalText = string.Empty;

    void Awake()
    {
        Localization.onLanguageChange += languageChanged;
        languageChanged();
    }

    void OnDestroy()
    {
        Localization.onLanguageChange -= languageChanged;
    }

    public void languageChanged()
    {
        try
        {
            // Fetched on every refresh. Any failure in the lookup or assignment is caught and only
            // logged, which leaves the old text.
            textComponent = GetComponent<Text>();

            translation = Localization.value(key);
            textComponent.text = translation + additionalText;
        }
        catch
        {
            Debug.Log("txtlocbase = null wrapped");
        }
    }


}
