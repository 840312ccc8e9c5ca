/*
 * A localized label with a runtime value appended after the translation and additionalText.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocLabelValue : LocBase
{

    public void Value(string text)
    {
        textComponent.text = translation + additionalText + text;
    }
}
