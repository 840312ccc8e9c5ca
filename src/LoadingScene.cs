/*
 * A loading screen that receives scene-loader callbacks. OnStart swaps the waiting indicator for a
 * progress bar and OnProgress moves the bar. OnError opens a one-button connection-failure window
 * whose OK reports an analytics event and returns to the map on the main menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour, Service.I_SceneLoaderInvoker
{
    public InAppConnectionFailedWindow connectionErrorWindow;
    public Sprite networkErrorSprite;
    public Slider progressBar;
    public GameObject normalLoadingIndicator;
    private UnityAction okConnectionErrorAction;

    public void OnError(string _error)
    {
        this.activateConnectionFailedWindow();
    }

    public void OnProgress(float _progress)
    {
        // The value is set directly, so the loader's progress must fit the slider's range.
        this.progressBar.value = _progress;
    }

    public void OnStart()
    {
        this.progressBar.gameObject.SetActive(true);
        this.normalLoadingIndicator.SetActive(false);
    }

    public void activateConnectionFailedWindow()
    {
        this.okConnectionErrorAction = new UnityAction(this.connectionErrorOkAction);
        this.connectionErrorWindow.choice1ButtonSimpleWithIcon(this.okConnectionErrorAction, this.networkErrorSprite);
    }

    private void connectionErrorOkAction()
    {
        AppMetrica.Instance.ReportEvent("bundle_connection_error");
        this.loadMainMenu();
    }

    private void loadMainMenu()
    {
        MainProcessLogic.instance.ToMapOnMainMenuScene();
    }
}
