/*
 * Builds its own GameMenuPresenter in Awake and hands itself over, so button handlers can forward
 * to it at once. The presenter then calls back the show methods, which fade buttons and swap
 * screens through UIAnimations.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuView : MonoBehaviour, IGameMenuView
{

    public IGameMenuPresenter presenter;

    public Image background;

    public Button backButton;
    public Button pauseButton;
    public Button mainMenuButton;
    public Button settingsButton;

    public GameObject loading;
    public GameObject settingsScreen;
    public GameObject gameMenuScreen;

    public GameObject gameScreen;

    public float screenLoadTime = 1.0f;

    // Use this for initialization
    void Awake()
    {

        presenter = gameObject.AddComponent<GameMenuPresenter>();
        presenter.Initialize(this);
        // Starts in the game state, so the back button is faded and hidden.
        UIAnimations.objectFadeOut(backButton.gameObject);
        backButton.gameObject.SetActive(false);
    }

    public void toMainMenuPressed()
    {
        presenter.mainMenuPressed();
    }

    public void backButtonPressed()
    {
        presenter.backPressed();
    }

    public void settingsButtonPressed()
    {
        presenter.settingsPressed(settingsScreen);
    }
    /// <summary>
    /// Same call as backButtonPressed, so from Settings it returns to the pause menu first, not to
    /// the game.
    /// </summary>
    public void backToGame()
    {
        presenter.backPressed();
    }
    public void menuButtonPressed()
    {
        presenter.gameMenuPressed(gameMenuScreen);
    }

    public void showMenu()
    {
        UIAnimations.objectFadeIn(backButton.gameObject);
        // Both screens are unloaded before the menu is loaded, so coming from Settings leaves only
        // the menu.
        UIAnimations.unloadScreen(gameMenuScreen);
        UIAnimations.unloadScreen(settingsScreen);
        UIAnimations.loadScreen(gameMenuScreen);
        UIAnimations.objectFadeIn(settingsButton.gameObject);
        UIAnimations.objectFadeIn(mainMenuButton.gameObject);
    }

    public void showSettings()
    {
        UIAnimations.objectFadeIn(backButton.gameObject);
        UIAnimations.unloadScreen(gameMenuScreen);
        UIAnimations.loadScreen(settingsScreen);
        Debug.Log("Showing Settings");
        UIAnimations.objectFadeOut(settingsButton.gameObject);
        UIAnimations.objectFadeOut(mainMenuButton.gameObject);
    }

    public void hideLoading()
    {
        loading.SetActive(false);
    }

    /// <summary>
    /// Loading is toggled directly by activation, with no animation.
    /// </summary>
    public void showLoading()
    {
        loading.SetActive(true);
    }


    /// <summary>
    /// Of the menu controls, only the pause button stays shown, and the game screen is loaded back.
    /// </summary>
    public void showGame()
    {
        UIAnimations.objectFadeIn(pauseButton.gameObject);
        UIAnimations.objectFadeOut(backButton.gameObject);
        UIAnimations.unloadScreen(gameMenuScreen.gameObject);
        UIAnimations.loadScreen(gameScreen.gameObject);
        UIAnimations.objectFadeOut(settingsButton.gameObject);
        UIAnimations.objectFadeOut(mainMenuButton.gameObject);
    }
}
