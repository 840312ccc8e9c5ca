// The start's stand-in for the Unity player: registers the scenes in build order, then loads build
// scene 0 and runs the first frame. The tests boot the game the same way.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static void Boot()
    {
        EngineLoop.Reset();
        SceneRegistry.Clear();
        SceneRegistry.Register(Defaults.entryPointSceneName, EntryPointScene.Build, true);
        SceneRegistry.Register(Defaults.mainMenuName, MainMenuScene.Build, true);
        LevelScene.Register();
        SceneManager.LoadScene(0);
        EngineLoop.Frame();
    }
}
