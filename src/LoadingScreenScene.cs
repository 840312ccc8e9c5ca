/*
 * A loading-scene variant that plays a fade-in on Start, reads a scene name and a one-shot
 * scenario action from MainProcessLogic's postBox, runs and clears the scenario, and then loads
 * the scene while polling its async operation. A non-empty debugSceneName replaces the postBox
 * scene name. Failures reading either value are logged, and no load starts without a name.
 */
using System;
using System.Collections;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenScene : LoadingScreen
{
    [SerializeField]
    string debugSceneName;
    float fakeProgress;
    static Action scenario;

    void Start()
    {
        var animator = this.loadingScreen.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("FadeIn");
        }

        String levelName = null;
        try
        {
            levelName = String.IsNullOrEmpty(debugSceneName)
                ? MainProcessLogic.instance.postBox.sceneToLoad
                : debugSceneName;
        }
        catch
        {
            Debug.LogError("Error receiveing scenename", true);
        }
        try
        {
            Action scenario = MainProcessLogic.instance.postBox.loadingSceneScenario;
            // If the scenario is null the call throws and is logged by the catch; otherwise it is
            // swapped for an empty action so a later loading scene does not run it again.
            scenario();
            MainProcessLogic.instance.postBox.loadingSceneScenario = () => { };
        }
        catch
        {
            Debug.LogError("Error receiveing loadingSceneScenario", true);
        }

        if (levelName != null)
        {
            StartCoroutine(loadLevelWithRealProgress(levelName));
        }
    }

    /// <summary>
    /// Searches only the scenes currently loaded, not the build list, and returns the position in
    /// that list or -1; with two loaded scenes matching the second, it returns 1.
    /// </summary>
    int GetSceneIndex(string _sceneName)
    {
        int sceneCount = SceneManager.sceneCount;
        for (int i = 0; i < sceneCount; i++)
        {
            string name = SceneManager.GetSceneAt(i).name;
            Debug.Log(name, false);
			if (SceneManager.GetSceneAt(i).name == _sceneName)
            {
                return i;
            }
        }
        return -1;
    }

    public new IEnumerator loadLevelWithRealProgress(String _sceneName)
    {
        yield return new WaitForSeconds(1f);

        // The LoadingScene component on this object receives the loader's callbacks, and this path
        // has no ads or key handling.
        this.aoWrapper = new SceneLoader().LoadSceneAsync(_sceneName, GetComponent<LoadingScene>());

        while (!aoWrapper.ao._isDone)
        {
            this.isRealLoadingProgressGoing = true;

            if ((aoWrapper.ao._progress == 0.98f) & (!allowSceneActivation))
            {
                loadingLabel.text = this.loadingLabelTextActivation;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    void Update()
    {
    }
}
