/*
 * Presenter for the in-game menu: it is given its view once, then handles button presses, some of
 * which pass the screen object.
 */
using UnityEngine;

public interface IGameMenuPresenter {
    void Initialize(IGameMenuView view);
    void mainMenuPressed();
    void gameMenuPressed(GameObject screen);
    void settingsPressed(GameObject screen);
    void backPressed();
}
