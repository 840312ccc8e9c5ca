/*
 * Loads, saves and resets game data, creating and initializing a new MainMenuInteractor for each
 * call. A reset deletes the stored data, saves a GameData reset to defaults, and reads it back, so
 * the value returned matches what a later load gives. SaveGameData returns true regardless of what
 * saving did.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Service
{
    public class GameDataFileWork
    {

        public GameDataFileWork()
        {

        }

        public GameData LoadGameData()
        {
            MainMenuInteractor interactor = new MainMenuInteractor();
            interactor.Initialize();
            return interactor.loadData();
        }
        public bool SaveGameData(GameData gameData)
        {
            MainMenuInteractor interactor = new MainMenuInteractor();
            interactor.Initialize();
            interactor.saveData(gameData);
            return true;
        }
        public GameData ResetGameDataToDefaults()
        {

            MainMenuInteractor interactor = new MainMenuInteractor();
            interactor.Initialize();
            interactor.deleteData();
            GameData gm = new GameData();
            gm.resetToDefaults();
            interactor.saveData(gm);
            return interactor.loadData();

        }

    }
}
