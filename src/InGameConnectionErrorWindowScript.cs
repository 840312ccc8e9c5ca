using UnityEngine;
using UnityEngine.UI;

public class InGameConnectionErrorWindowScript : MonoBehaviour
{
    /// <summary>
    /// Static flag, so it reflects the most recently enabled or disabled window across all
    /// instances.
    /// </summary>
    public static bool isPresent = false;
    InGameMenuElementsLogic logic;
    public Text text;
    public void Init(InGameMenuElementsLogic _logic)
    {
        logic = _logic;
        text.text = Localization.value("connection_failed_ingame");
    }

    public void Repeat()
    {
        // Retry only closes the window; OnDisable then restores the controls and the time scale.
        Destroy(gameObject);
    }

    public void Cancel()
    {
        // Leaves as the menu's map button does once confirmed, with no ad: the progress is saved
        // and the game closed.
        logic.OnToMapMenuButton(new InGameMenuElementsLogic.ToMapParamsContainer(null, false, false));
    }
    /// <summary>
    /// Freezes the game and blocks controls while the error is shown.
    /// </summary>
    private void OnEnable()
    {
        new Service.InGameControls().TurnGameControlls(false);
        Time.timeScale = 0f;
        isPresent = true;
    }
    private void OnDisable()
    {
        new Service.InGameControls().TurnGameControlls(true);
        Time.timeScale = Defaults.TimeScale;
        isPresent = false;
    }
}
