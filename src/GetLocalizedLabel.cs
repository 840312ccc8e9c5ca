/*
 * Looks up a key in the current language through Localization.
 */
using UnityEngine;

public static class GetLocalizedLabel
{
    public static string getLabel(string key)
    {
        return Localization.value(key, Localization.language);
    }
}
