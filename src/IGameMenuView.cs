/*
 * Commands a presenter sends to the in-game menu view: show settings, menu or game, and hide
 * loading.
 */
using UnityEngine;

public interface IGameMenuView {
    void showSettings();
    void hideLoading();
    void showMenu();
    void showGame();
}
