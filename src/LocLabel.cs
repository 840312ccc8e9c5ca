/*
 * Rewrites its text on Start from the translation cached in Awake.
 */
using UnityEngine;

public class LocLabel : LocBase
{
    void Start()
    {
        textComponent.text = translation + additionalText;
    }
}
