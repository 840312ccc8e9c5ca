/*
 * Handles in-level menu actions: opening and closing the settings panel, replaying the level or
 * returning to the map after a modal confirmation, playing click sounds, and checking network
 * reachability while enabled. Replay and return both close the running game and request an
 * interstitial or non-skippable video ad through Appodeal. Return first saves the level's cached
 * game data into the shared game data.
 */
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class InGameMenuElementsLogic : MonoBehaviour
{
    [System.Serializable]
    public class ComponentContainer
    {
        /// <summary>
        /// The money text that IngameMoneyWeaponsData updates whenever the soft money amount
        /// changes.
        /// </summary>
        public Text moneyComponent;
    }
    public ComponentContainer componentContainer;

    bool debugstop;

    public class ToMapParamsContainer
    {
        public Action _yesAction = null;
        public bool needToConfirm = true;
        public bool needToShowAd = true;

        public ToMapParamsContainer(Action _action, bool _needToConfirm, bool _needToSHowAd = true)
        {
            _yesAction = _action;
            needToConfirm = _needToConfirm;
            needToShowAd = _needToSHowAd;
        }
    }

    public void OnSettingsPressed()
    {
        Transform settingsScrollView = transform.SearchHierarchyForChild("SettingsScrollView", true);

        settingsScrollView.gameObject.SetActive(true);
        settingsScrollView.GetComponent<Animator>().Play("MainMenu_slide_in_settings");
    }

    public void SettingsHide()
    {
        Transform settingsScrollView = transform.SearchHierarchyForChild("SettingsScrollView", true);

        settingsScrollView.GetComponent<Animator>().Play("MainMenu_slide_out_settings");

        float time = 0.8f;
        // The panel is deactivated only after 0.8 s of real time, so the slide-out animation plays
        // first and the delay also elapses while the game is paused.
        StartCoroutine(this.WaitTime(
            time,
            () =>
            {
                settingsScrollView.gameObject.SetActive(false);
            },
            TimeType.RealTime
        ));
    }

    public void OnReplayPressed()
    {
        // Forwards with no extra action; the confirmation still appears.
        OnReplayPressed(null);
    }

    public void OnReplayPressed(Action _yesAction = null)
    {
        UnityAction yesAction = () =>
        {
            Debug.Log("restarting.......", true, null);

            Scene currScene = SceneManager.GetActiveScene();
            GetComponentInChildren<IngameMap>().ShowBigMap(false);
      
            // The scene load is delayed 0.3 s of real time; the ad request and the caller's action
            // run immediately, before it. The level's session ends with the load, so the level
            // keeps its logic while it still runs.
            StartCoroutine(this.WaitTime(0.3f, ()=> {
                MainProcessLogic.instance.CloseGame();
                // Records the current scene's name in the post box just before the loading scene
                // is loaded.
                MainProcessLogic.instance.postBox.sceneToLoad = currScene.name;
                SceneManager.LoadScene("loadingscene");
            }, TimeType.RealTime));

            Monetization.instance.ShowAd(Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO, () => { });

            if (_yesAction != null)
            {
                _yesAction();
            }
        };
        UnityAction noAction = () => { };
        InGameGUIModalWindow.Instance().choice2Buttons("missionreplay", yesAction, noAction);
    }

    public void OnToMapMenuButton()
    {
        // Only this parameterless entry reports the metrics event; it asks for confirmation and
        // shows an ad.
        AppMetrica.Instance.ReportEvent("button_main_menu");
        OnToMapMenuButton(new ToMapParamsContainer(null, true, true));
    }

    public void OnToMapMenuButton(Action _yesAction = null, bool needToConfirm = true)
    {
        // This overload always shows the ad; only the confirmation can be skipped.
        OnToMapMenuButton(new ToMapParamsContainer(_yesAction, needToConfirm, true));
    }

    public void OnToMapMenuButton(ToMapParamsContainer _params)
    {
        Action _yesAction = _params._yesAction;
        bool needToConfirm = _params.needToConfirm;
        bool needToShowAd = _params.needToShowAd;
        
        UnityAction yesAction = () =>
        {
            if (_yesAction != null)
            {
                // The caller's action runs before the save, so anything it changes in the cached
                // game data is saved too.
                _yesAction();
            }
            // Copies the level's money, weapons and grenades into the shared game data and writes
            // it to file.
            MainInGameLogic.GetInstance().cachedGameData.SaveToGameData(MainProcessLogic.instance.postBox.gameData);
            Scene currScene = SceneManager.GetActiveScene();
            try
            {
                // In a scene without an IngameMap this call fails; the exception is logged and the
                // return continues.
                GetComponentInChildren<IngameMap>().ShowBigMap(false);
            }
            catch (Exception _e)
            {
                Debug.Log("Map is not found dnotworry. 1st scene w/o map ", false, null);
            }

            // Order: the main process logic switches to the map, the game is closed, then the ad
            // is requested.
            MainProcessLogic.instance.ToMapOnMainMenuScene();

            MainProcessLogic.instance.CloseGame();

            if (needToShowAd)
            {
                Monetization.instance.ShowAd(Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO, () => { });
            }
        };
        UnityAction noAction = () => { };

        if (needToConfirm)
        {
            InGameGUIModalWindow.Instance().choice2Buttons("returntomap", yesAction, noAction);
        }
        else
        {
            // Without confirmation the same steps run at once.
            yesAction();
        }
    }

    public void ClickSound()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        try
        {
            AudioClip clickClip = ResourceManager.instance.GetResourceItemAsObject("audio/misc/clicksound") as AudioClip;
            audioSource.PlayOneShot(clickClip);
        }
        catch
        {
            // Any failure while loading or playing the clip is logged instead of thrown.
            Debug.LogError("clicksound error", true);
        }
    }

    public void StartNetWorkCheck()
    {
        // The first check runs 10 s after enabling, then every 10 s until disabled.
        InvokeRepeating("NetworkCheck", 10f, 10f);
    }

    public void StopNetworkCheck()
    {
        CancelInvoke("NetworkCheck");
    }

    void NetworkCheck()
    {
        // debugstop takes the error path even while the network is reachable.
        if (Application.internetReachability == NetworkReachability.NotReachable || debugstop)
        {
            // The isPresent flag keeps repeated checks from stacking more than one error window.
            if (!InGameConnectionErrorWindowScript.isPresent)
            {
                GameObject windowPrefab = ResourceManager.instance.GetResourceItemAsObject("GUI/Panels/InGameConnectionErrorWindowPrefab") as GameObject;
                GameObject window = Instantiate(windowPrefab, GetComponent<RectTransform>());
                // Scale is reset to one after parenting under this RectTransform.
                window.GetComponent<RectTransform>().localScale = Vector3.one;
                window.GetComponent<InGameConnectionErrorWindowScript>().Init(this);


            }
        }
    }

    void OnEnable()
    {
        StartNetWorkCheck();
    }
    void OnDisable()
    {
        StopNetworkCheck();
    }
}
