/*
 * Drives the death panel. Enabling it plays the zoom-in animation, sets the revive buttons from
 * cached balances, freezes game time and shows an interstitial ad. The player then revives by ad,
 * by hard currency or by soft currency, or replays or surrenders. Each revive restores health
 * through the player controller's InactiveAction and ends in FadeOut. FadeOut plays the zoom-out
 * animation and, after 0.5 s of real time, destroys the panel and restores the normal time scale.
 * The game logic's reviveUsedCount limits ad revives.
 */
using Service;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;

public class DeadModelPanel : MonoBehaviour
{
    /// <summary>
    /// AddHealthAndGo increments reviveUsedCount before comparing, so with 3 the counts 1 and 2
    /// revive and the third press replays instead.
    /// </summary>
    const int MAX_REVIVE_COUNT = 3;
    Transform mainInGameCanvas;
    CharacterMain playerCharacterMain;
    RootCharacterController playerCharacterConroller;
    /// <summary>
    /// Captured once when the component is created, unlike cachedGameData, which is fetched on
    /// first use.
    /// </summary>
    MainInGameLogic inGameLogic = MainInGameLogic.GetInstance();
    IngameMoneyWeaponsData _cachedGameData;
    /// <summary>
    /// Lazily fetches the game logic's cached data; while that is null, the lookup repeats on every
    /// access.
    /// </summary>
    IngameMoneyWeaponsData cachedGameData
    {
        get
        {
            if (_cachedGameData == null)
            {
                _cachedGameData = MainInGameLogic.GetInstance().cachedGameData;
            }
            return _cachedGameData;
        }
    }
    public int progressPercent = 50;

    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.one;
        Monetization.instance.ShowAd(Appodeal.BANNER_BOTTOM, delegate { });
    }
    void Update()
    {

    }

    private void OnEnable()
    {
        FadeIn();
        VariableElementsChange();
        mainInGameCanvas = MainProcessLogic.GetMainInGameCanvas();
        progressPercent = MainInGameLogic.GetInstance().mainvariables.progressPercent;

        string note = progressPercent + "% " + Localization.value("завершено.\nНе сдавайся сейчас.");

        var gd = MainProcessLogic.instance.postBox.gameData;

        // Freezes game time; FadeOut's delays use real time, so they still run while paused.
        Time.timeScale = 0f;
        // Player references kept for the revive handlers, which heal through the controller.
        playerCharacterMain = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
        playerCharacterConroller = MainController.instance.GetPlayer().GetComponent<RootCharacterController>();

        Monetization.instance.ShowAd(Appodeal.INTERSTITIAL, delegate { });
    }
    public void FadeOut()
    {
        FadeOut(false);
    }

    public void FadeOut(bool isReplay)
    {
        float zoomoutTime = 0.5f;
        transform.SearchHierarchyForChild("DeadModalWindow", false).GetComponent<Animator>().Play("ZoominPanelOut");
        // Destruction runs through MainProcessLogic's runner; on replay, a second 0.5 s real-time
        // wait started on this component turns game controls back on.
        MainProcessLogic.instance.ExecuteThread(this.WaitTime(zoomoutTime, DestroyMe, TimeType.RealTime));
        if (isReplay)
        {
            StartCoroutine(MainProcessLogic.instance.WaitTime(zoomoutTime, delegate
            {
                new InGameControls().TurnGameControlls(true);
            }, TimeType.RealTime));
        }
    }

    void DestroyMe()
    {
        GameObject.Destroy(gameObject);
        Time.timeScale = Defaults.TimeScale;
    }

    public void FadeIn()
    {
        transform.SearchHierarchyForChild("DeadModalWindow", false).GetComponent<Animator>().Play("ZoominPanelIn");
    }

    public void Replay()
    {
        // FadeOut is handed to the menu logic as the callback for the replay.
        mainInGameCanvas.GetComponent<InGameMenuElementsLogic>().OnReplayPressed(FadeOut);
    }

    public void Surrender()
    {

        AppMetrica.Instance.ReportEvent("level_leave_" + Extensions.GetLevelName()); //Аналитика 1-го провала
        Monetization.instance.ShowAd(Appodeal.INTERSTITIAL, delegate //Показ рекламы после провала
        {

        });
        mainInGameCanvas.GetComponent<InGameMenuElementsLogic>().OnToMapMenuButton(new InGameMenuElementsLogic.ToMapParamsContainer(FadeOut, true));

    }

    /// <summary>
    /// Ad revive: the callback runs when the ad service calls it and revives with a quarter of max
    /// health (a max of 100 gives 25), then fades out with replay set so controls return.
    /// </summary>
    public void AddHealthAndGo()
    {
        AppMetrica.Instance.ReportEvent("reborn_" + Extensions.GetLevelName() + "_ad"); //Аналитика номера уровня
        inGameLogic.reviveUsedCount++;

        if (inGameLogic.reviveUsedCount < MAX_REVIVE_COUNT)
        {
            System.Action ready2ReloadAction = () =>
            {

                MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth * 0.25f));
                FadeOut(true);
            };
            // Interstitial and non-skippable video flags are combined with a bitwise OR into one
            // request.
            Monetization.instance.ShowAd(Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO, ready2ReloadAction);
        }
        else
        {
            Replay();
        }
    }

    /// <summary>
    /// Reads balances through cachedGameData and reviveUsedCount from the game logic, so it does
    /// not depend on the canvas and player fields that OnEnable sets afterwards.
    /// </summary>
    void VariableElementsChange()
    {
        GameObject revButHard = transform.SearchHierarchyForChild("RevHardButton", false).gameObject;
        GameObject revButSoft = transform.SearchHierarchyForChild("RevSoftButton", false).gameObject;
        GameObject continueButton = transform.SearchHierarchyForChild("ContinueBut", false).gameObject;
        // A balance equal to the price is enough.
        bool isAffordable = cachedGameData.hardMoneyAmount >= Defaults.Prices.priceInHardForRevive ? true : false;
        revButHard.GetComponent<Button>().interactable = isAffordable;
        isAffordable = cachedGameData.softMoneyAmount >= Defaults.Prices.priceInSoftForRevive ? true : false;
        revButSoft.GetComponent<Button>().interactable = isAffordable;
        // With 3, the label reads continue for counts 0 and 1 and replay from 2, matching what the
        // next AddHealthAndGo press does.
        if (MainInGameLogic.GetInstance().reviveUsedCount < MAX_REVIVE_COUNT - 1)
        {
            GetButtonText(continueButton).text = Localization.value("ПРОДОЛЖИТЬ");
        }
        else
        {
            GetButtonText(continueButton).text = Localization.value("ПЕРЕИГРАТЬ");
        }

        transform.SearchHierarchyForChild("HardMoneyText", false).GetComponent<Text>().text = Defaults.Prices.priceInHardForRevive.ToString();
        transform.SearchHierarchyForChild("SoftMoneyText", false).GetComponent<Text>().text = Defaults.Prices.priceInSoftForRevive.ToString();
    }

    /// <summary>
    /// Takes the Text on the button's first child; if the button has no children, GetChild throws,
    /// which is logged and yields null.
    /// </summary>
    Text GetButtonText(GameObject button)
    {
        Text text;
        try
        {
            text = button.transform.GetChild(0).GetComponent<Text>();
        }
        catch
        {
            text = null;
            Debug.LogError("Can't find txt comp in " + button.name, true);
        }
        return text;
    }

    /// <summary>
    /// Hard-currency revive: resumes time and deducts the price with no balance check of its own,
    /// since the button state from VariableElementsChange is the gate. It then disables the button,
    /// adds five clips of spare rounds per usable weapon (clip 12 gives 60) and restores full
    /// health.
    /// </summary>
    public void RevHardButPress()
    { // возрождение за ХАРД валюту
        AppMetrica.Instance.ReportEvent("reborn_" + Extensions.GetLevelName() + "_hard"); //Аналитика номера уровня
        Time.timeScale = Defaults.TimeScale;
        cachedGameData.hardMoneyAmount -= Defaults.Prices.priceInHardForRevive;
        transform.SearchHierarchyForChild("RevHardButton", false).GetComponent<Button>().interactable = false;
        {
            var weaponsSetFromCharacter = playerCharacterMain.characterWeaponsSet;
            var weaponAbilitiesSet = inGameLogic.mainvariables.weaponAbilitiesSet;
            foreach (var wep in weaponsSetFromCharacter.weaponResources)
            {
                if (!wep.IsWeaponCanBeUsed()) continue;
                int addRoundCountValue = weaponAbilitiesSet.GetAbilities(wep.inGameWeaponName).clipVol;
                wep.allHavingrounds += (addRoundCountValue * 5);
            }
            // Refreshes the rounds display after the counts change.
            MainController.instance.RenewRoundsDiplaying();
        }
        MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth));
        FadeOut(true);

    }

    /// <summary>
    /// Soft-currency revive: same flow at the soft price, but Special weapons are skipped and each
    /// usable weapon gets two clips (clip 12 gives 24) before full health is restored.
    /// </summary>
    public void RevSoftButPress()
    { // возрождение за СОФТ валюту
        AppMetrica.Instance.ReportEvent("reborn_" + Extensions.GetLevelName() + "_soft"); //Аналитика номера уровня
        Time.timeScale = Defaults.TimeScale;
        cachedGameData.softMoneyAmount -= Defaults.Prices.priceInSoftForRevive;
        transform.SearchHierarchyForChild("RevSoftButton", false).GetComponent<Button>().interactable = false;
        {
            var weaponsSetFromCharacter = playerCharacterMain.characterWeaponsSet;
            var weaponAbilitiesSet = inGameLogic.mainvariables.weaponAbilitiesSet;
            foreach (var wep in weaponsSetFromCharacter.weaponResources)
            {
                if (!wep.IsWeaponCanBeUsed()) continue;
                if (weaponAbilitiesSet.GetAbilities(wep.inGameWeaponName).weaponType == Weapon.WeaponSpecType.Special) continue;
                int addRoundCountValue = weaponAbilitiesSet.GetAbilities(wep.inGameWeaponName).clipVol;
                wep.allHavingrounds += (addRoundCountValue * 2);
            }
            MainController.instance.RenewRoundsDiplaying();
        }
        MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth));
        FadeOut(true);
    }

    public void ClickSound()
    {
        MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>().ClickSound();
    }
}
