/*
 * Shows a loading panel and loads a level by index, either through a bundle scene loader that
 * reports real progress or through a timed fake progress that then loads the scene directly.
 * loadLevel picks the path from isFakeLoadingBar. The real path maps the index to a name through
 * Defaults.scenesNamesFromIndex, may show ads, and polls the async operation until it is done. The
 * fake path raises a target value in steps while FixedUpdate eases the slider toward it, then
 * loads the scene once the slider reaches 1. The scene loader calls OnStart, OnProgress and
 * OnError on this object to update the slider, text and indicator.
 */
using System.Collections;
using System.Collections.Generic;
using Service;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour, I_SceneLoaderInvoker
{
    protected BundleLoader.AsyncOpWrapper aoWrapper;
    const SceneLoader.SceneLoadSource sceneLoadSource = SceneLoader.SceneLoadSource.Bundle;

    [Header("Common Loading")]
    public GameObject loadingScreen;

    public Text loadingLabel;

    public Slider progressBar;
    public bool isFakeLoadingBar;
    /// <summary>
    /// Lerp factor per FixedUpdate, scaled by Time.deltaTime: with 5 and a 0.02 s step the slider
    /// covers 10% of the remaining gap each step.
    /// </summary>
    public float loadingSmoothness;
    public bool allowSceneActivation = true;
    public string loadingLabelTextActivation;
    public string loadingLabelTextDefault;

    [Header("Optional Fake Loading")]
    public float fakeIncrement;
    public float fakeTiming;

    protected bool isRealLoadingProgressGoing;
    bool isFakeLoadingProgressGoing;
    float fakeProgressBarValue;

    [Header("Custom UI")]
    public IMainMenuView view;
    public MainMenuView viewImplementation;
    public GameObject normalLoadingIndicator;
    public Text progresstextComponent;

    public void Start()
    {
        // view is an interface field, so it is filled from the concrete viewImplementation
        // assigned in the inspector.
        view = viewImplementation;
    }

    public void loadLevel(int levelIndex, bool isAdsEnabled)
    {
        showLoadingAnimation();

        if (isFakeLoadingBar)
        {
            StartCoroutine(loadLevelWithFakeProgress(levelIndex));
        }
        else
        {
            StartCoroutine(loadLevelWithRealProgress(levelIndex, isAdsEnabled));
        }
    }

    void showLoadingAnimation()
    {
        loadingScreen.SetActive(true);
    }

    public IEnumerator loadLevelWithRealProgress(int levelIndex, bool isAdsEnabled)
    {
        // Waits one second of scaled time before the scene lookup and any ads.
        yield return new WaitForSeconds(1f);
        Debug.Log(levelIndex.ToString(), false);

        // levelIndex must be a valid index into Defaults.scenesNamesFromIndex.
        string levelName = Defaults.scenesNamesFromIndex[levelIndex];
        if (isAdsEnabled)
        {
            // Ads run only when the Monetization singleton exists, and the interstitial's
            // completion callback does nothing.
            if (Monetization.instance != null)
            {
                view.showBannerAds();
                Monetization.instance.ShowAd(Appodeal.INTERSTITIAL, () => { });
            }
        }


        // Low background priority makes the loading thread give more time to the main thread while
        // the panel animates.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        // Passing this as the invoker makes the loader call OnStart, OnProgress and OnError here.
        this.aoWrapper = new SceneLoader().LoadSceneAsync(levelName, SceneLoader.SceneLoadSource.Bundle, this);

        while (!aoWrapper.ao._isDone)
        {
            this.isRealLoadingProgressGoing = true;

            // Only an exact progress of 0.98 with activation disabled shows the activation label,
            // and a key press then just clears isRealLoadingProgressGoing.
            if ((aoWrapper.ao._progress == 0.98f) & (!allowSceneActivation))
            {
                loadingLabel.text = loadingLabelTextActivation;

                if (Input.anyKeyDown)
                {
                    isRealLoadingProgressGoing = false;
                }
            }
            // Real-time waits keep the polling going even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.1f);
        }

        Debug.Log("Loading " + levelName + " is Done", true);
    }

    IEnumerator loadLevelWithFakeProgress(int levelIndex)
    {
        yield return new WaitForSeconds(1f);

        // Ends only when FixedUpdate has eased the slider to exactly 1.
        while (progressBar.value != 1)
        {
            isFakeLoadingProgressGoing = true;
            fakeProgressBarValue += fakeIncrement;
            yield return new WaitForSeconds(fakeTiming);
        }
        // Runs once per frame while the slider is at 1; without activation permission it keeps
        // waiting for any key before loading.
        while (progressBar.value == 1)
        {
            isFakeLoadingProgressGoing = false;

            if (!allowSceneActivation)
            {
                loadingLabel.text = loadingLabelTextActivation;
                if (Input.anyKeyDown)
                {
                    isRealLoadingProgressGoing = false;
                    SceneManager.LoadScene(levelIndex);
                }
            }
            else
            {
                SceneManager.LoadScene(levelIndex);
            }
            yield return null;
        }
    }

    void FixedUpdate()
    {
        // Eases only during the fake phase; on the real path OnProgress sets the slider directly.
        if (isFakeLoadingProgressGoing)
            progressBar.value = Mathf.Lerp(progressBar.value, fakeProgressBarValue, loadingSmoothness * Time.deltaTime);
    }

    public void OnProgress(float _progress)
    {
        progressBar.value = _progress;

        progresstextComponent.color = Color.white;
        // Shows the raw float, so a progress of 0.5 appears as "0.5".
        progresstextComponent.text = _progress.ToString();
    }

    public void OnError(string errMess)
    {
        // Sends the user back to the main menu first, then shows the message in red.
        view.inAppConnectionFailed();
        view.getMainMenuPresenter().returnToMainMenu();

        progresstextComponent.color = Color.red;
        progresstextComponent.text = errMess;
    }

    public void OnStart()
    {
        // Swaps the generic loading indicator for the progress slider when loading begins.
        normalLoadingIndicator.SetActive(false);
        progressBar.gameObject.SetActive(true);
    }
}
