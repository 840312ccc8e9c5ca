/*
 * Holds the in-game menu state, turns each button press into a state change, then calls the
 * matching view method and sets the time scale. Initialize must supply the view before any press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenuPresenter : MonoBehaviour, IGameMenuPresenter
{
    public enum MenuState { Settings, Loading, Paused, Game };
    public IGameMenuView view;
    GameObject currentScreen;
    MenuState menuState = MenuState.Game;
    public void Initialize(IGameMenuView view)
    {
        this.view = view;
    }


    /// <summary>
    /// Paused freezes time and Game restores Defaults.TimeScale; Settings leaves the time scale as
    /// it was, so it stays 0 when entered from the pause menu.
    /// </summary>
    void stateChanged()
    {
        switch (menuState)
        {
            case MenuState.Settings:
                view.showSettings();
                break;
            case MenuState.Loading:
                break;
            case MenuState.Paused:
                Time.timeScale = 0;
                view.showMenu();
                break;
            case MenuState.Game:
                Time.timeScale = Defaults.TimeScale;
                view.showGame();
                break;
            default:
                break;
        }
    }
    public void settingsPressed(GameObject screen)
    {
        currentScreen = screen;
        menuState = MenuState.Settings;
        stateChanged();
    }
    public void mainMenuPressed()
    {
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Back walks from Settings to Paused to Game; Loading and Game ignore it.
    /// </summary>
    public void backPressed()
    {
        switch (menuState)
        {
            case MenuState.Settings:
                menuState = MenuState.Paused;
                stateChanged();
                break;
            case MenuState.Paused:
                menuState = MenuState.Game;
                stateChanged();
                break;
        }
    }
    public void gameMenuPressed(GameObject screen)
    {
        menuState = MenuState.Paused;
        stateChanged();

    }
}
