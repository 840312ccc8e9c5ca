/*
 * A UI Text whose text setter treats any assigned string as a localization key: it keeps the key
 * in keyText and displays the translation. Start takes the serialized text as the key, waits until
 * Localization is loaded, then translates it again. nonlocalizabletext skips translation by
 * storing a marker key that Localize ignores.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LocalizableText : Text
{
    private string keyText;

    private void Start()
    {
        if (string.IsNullOrEmpty(keyText))
        {
            keyText = this.text;
        }
        if (Application.isPlaying)
        {
            base.StartCoroutine(GetLocal());
        }
        else
        {
            // Outside play mode no key is kept, so text typed in the editor is left as typed.
            keyText = null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Localization.onLanguageChange = (Action)Delegate.Combine(Localization.onLanguageChange, new Action(Localize));
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removing with a new delegate works because delegates compare equal by target and method.
        Localization.onLanguageChange = (Action)Delegate.Remove(Localization.onLanguageChange, new Action(Localize));
    }

    private IEnumerator GetLocal()
    {
        Localization.init();
        while (!Localization.IsInit())
        {
            yield return null;
        }
        Localize();
    }

    public void Localize()
    {
        if (keyText != null)
        {
            if (keyText != "nonlocalizable")
            {
                this.text = keyText;
            }
        }
    }

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            base.text = Localization.value(value);
            keyText = value;
        }
    }

    public string nonlocalizabletext
    {
        get
        {
            return base.text;
        }
        set
        {
            base.text = value;
            keyText = "nonlocalizable";
        }
    }
}
