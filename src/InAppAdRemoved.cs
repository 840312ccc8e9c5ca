using UnityEngine.Events;

/// <summary>
/// Confirms that the ads were removed.
/// </summary>
public class InAppAdRemoved : ModalWindow
{
    public void choice1ButtonSimple(UnityAction okEvent)
    {
        Open(okEvent);
    }
}
