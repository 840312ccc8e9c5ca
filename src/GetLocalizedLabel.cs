using UnityEngine;

public static class GetLocalizedLabel
{
    /// <summary>
    /// Looks the key up in the current language.
    /// </summary>
    public static string getLabel(string key)
    {
        string language = Localization.language;
        string result = Localization.value(key, language);
        return result;
    }
}
