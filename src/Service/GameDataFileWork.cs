using UnityEngine;
using UnityEngine.SceneManagement;

namespace Service
{
    public class GameDataFileWork
    {

        public GameDataFileWork()
        {

        }

        /// <summary>
        /// Each call builds and initializes its own MainMenuInteractor.
        /// </summary>
        public GameData LoadGameData()
        {
            MainMenuInteractor dio = null;
            dio = new MainMenuInteractor();
            dio.Initialize();
            GameData e = dio.loadData();
            return e;
        }
        /// <summary>
        /// Returns true whatever saveData does.
        /// </summary>
        public bool SaveGameData(GameData gameData)
        {
            MainMenuInteractor dio = null;
            dio = new MainMenuInteractor();
            dio.Initialize();
            dio.saveData(gameData);
            return true;
        }
        /// <summary>
        /// Order matters: delete the saved data, save a default GameData, then return what loadData
        /// reads back rather than the in-memory object.
        /// </summary>
        public GameData ResetGameDataToDefaults()
        {

            MainMenuInteractor dio = null;
            dio = new MainMenuInteractor();
            dio.Initialize();
            dio.deleteData();
            GameData gm = new GameData();
            gm.resetToDefaults();
            dio.saveData(gm);
            return dio.loadData();

        }

    }
}
