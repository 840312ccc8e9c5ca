/*
 * Makes the Escape key click only the most recently enabled of these buttons, tracked in a static
 * list shared by all instances.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OnlyBackFunction : MonoBehaviour
{
    static List<OnlyBackFunction> buttonList = new List<OnlyBackFunction>();

    void OnEnable()
    {
        buttonList.Add(this);
    }

    void OnDisable()
    {
        buttonList.Remove(this);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Button b = GetComponent<Button>();
            // Every instance sees the key press, but only the one at the end of the list invokes
            // its click.
            if (buttonList.Count > 0 && buttonList[buttonList.Count - 1] == this)
            {
                b.onClick.Invoke();
            }
        }
    }
}
