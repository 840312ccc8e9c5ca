/*
 * Routes the enable event and two click handlers into ToMapDisabled: true on enable and on a
 * scroller click, false on a map click.
 */
using UnityEngine;

public class BigMapBlockPanels : MonoBehaviour
{
    public GestureRecognizer recognizer;

    private void OnEnable()
    {
        this.ToMapDisabled(true);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnMapDisabledClick()
    {
        this.ToMapDisabled(false);
    }

    public void OnScrollerDisabledClick()
    {
        this.ToMapDisabled(true);
    }

    private void ToMapDisabled(bool _state)
    {
    }
}
