using System;
using System.Collections;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent object of the EntryPoint scene: one instance for the whole run, carrying what
/// passes between the scenes (postBox) and running coroutines that must outlive a scene.
/// </summary>
[RequireComponent(typeof(BundleLoader))]
public class MainProcessLogic : MonoBehaviour
{
    public static MainProcessLogic instance;

    public class PostBox
    {
        public GameData gameData;
        public string sceneToLoad;
        public Action loadingSceneScenario = () => { };
    }

    public PostBox postBox = new PostBox();
    public MainInGameLogic mainIngameLogicInstance;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        postBox.gameData = new GameDataFileWork().LoadGameData();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// The EntryPoint, at the start or when a level goes back to build scene 0, leads on to the
    /// main menu.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != Defaults.entryPointSceneName)
            return;
        CloseGame();
        SceneManager.LoadScene(Defaults.mainMenuName);
    }

    /// <summary>
    /// Loads the main menu and opens its map (the level selection).
    /// </summary>
    public void ToMapOnMainMenuScene()
    {
        CloseGame();
        SceneManager.sceneLoaded += ShowMapOnLoad;
        SceneManager.LoadScene(Defaults.mainMenuName);
    }

    void ShowMapOnLoad(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != Defaults.mainMenuName)
            return;
        SceneManager.sceneLoaded -= ShowMapOnLoad;
        FindObjectOfType<MainMenuView>().ToPlayMenu();
    }

    /// <summary>
    /// Ends the level's session before a level is left: time runs at the normal rate again.
    /// </summary>
    public void CloseGame()
    {
        mainIngameLogicInstance = null;
        Time.timeScale = Defaults.TimeScale;
    }

    public void ExecuteThread(IEnumerator routine)
    {
        StartCoroutine(routine);
    }

    public void WaitTimeSimple(float time, Action action, TimeType timeType)
    {
        StartCoroutine(this.WaitTime(time, action, timeType));
    }

    /// <summary>
    /// The level's in-game canvas, or null outside a level.
    /// </summary>
    public static Transform GetMainInGameCanvas()
    {
        GameObject canvas = GameObject.Find(Defaults.InGameCanvasName);
        return canvas != null ? canvas.transform : null;
    }

    /// <summary>
    /// The hero's root object, or null when there is none (an error is logged then if asked).
    /// </summary>
    public static GameObject GetPlayer(bool logIfMissing)
    {
        foreach (CharacterMain character in FindObjectsOfType<CharacterMain>())
        {
            if (character.myType == CharacterType.MainHero)
                return character.transform.root.gameObject;
        }
        if (logIfMissing)
            Debug.LogError("No hero in the scene");
        return null;
    }
}
