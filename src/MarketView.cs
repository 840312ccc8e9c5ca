/*
 * Drives the weapon market in the main menu: it mirrors saved weapon records from GameData onto
 * the scene's WeaponObject components, shows wheel, details and character screens, and handles
 * buying weapons and ammo and ad-funded weapon trials. initialize must run first, because it
 * builds the name-ordered gameDataWeapons array that every per-index loop pairs with
 * weaponObjects, and it caches money and the modal window. User actions change WeaponObject flags,
 * which saveGameData writes back into gameData.weapons by name and hands to the presenter.
 * checkBuyButtons and checkAmmoButton turn the selected weapon's bought, available and trial flags
 * plus current money into the visible and interactable buy, ammo and bought controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using System.Linq;

public class MarketView : MonoBehaviour, AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    private IMainMenuView view;
    private IMainMenuPresenter presenter;
    /// <summary>
    /// Cached balances: getMoneyValues, called from initialize, overwrites them from gameData, so
    /// these inspector defaults only matter before that. checkBuyButtons compares weapon costs
    /// against these cached values, not against gameData directly.
    /// </summary>
    public int softMoneyAmount = 50000;
    public int hardMoneyAmount = 500;

    private GameData gameData;
    public Color notEnoughMoneyColor;
    public Color enoughMoneyColor;
    public Color softCostColor;
    public Color hardCostColor;
    public ScrollRect scrollRect;
    public GameObject weaponBuyButtonSoft;
    public GameObject weaponBuyButtonHard;
    public GameObject detailsButton;
    public GameObject marketScreenButton;
    public GameObject characterScreenButton;
    public GameObject marketScreen;
    public GameObject weaponWheelScreen;
    public GameObject characterScreen;
    public GameObject detailsScreen;
    /// <summary>
    /// Every weapon in the market, index-aligned with gameDataWeapons: weaponObjects[i] must match
    /// the record at index i of the fixed order built in getGameDataWeapons.
    /// </summary>
    public WeaponObject[] weaponObjects;
    /// <summary>
    /// The weapons currently unlocked for a level, as returned by weaponUnlockables;
    /// resetWeaponAvailabilityByLevel empties it.
    /// </summary>
    public WeaponObject[] objects;
    public GameObject[] secondaryWeaponObjects;
    public GameObject[] mainWeaponObjects;
    public GameObject[] specialWeaponObjects;
    public GameObject boughtButton;
    public GameObject buySoftButton;
    public GameObject buyHardButton;
    public GameObject tryButton;
    public GameObject ammoButton;
    public GameObject buyLabel;
    public GameObject anavailableLabel;
    public GameObject ammoSprite;
    public Sprite marketScreenDisabledSprite;
    public Sprite marketScreenEnabledSprite;
    public Sprite characterScreenDisabledSprite;
    public Sprite characterScreenEnabledSprite;
    public Text buySoftCostLabel;
    public Text buyHardCostLabel;
    public Text weaponName;

    /// <summary>
    /// Saved weapon records in the fixed order set by getGameDataWeapons; loops pair entry i here
    /// with weaponObjects[i].
    /// </summary>
    private GameData.Weapon[] gameDataWeapons;
    /// <summary>
    /// The weapon the details screen, buy buttons and trial act on; weaponSelected,
    /// showDetailsFromBriefing and buyButtonClicked set it, and the methods that read it expect it
    /// to be set first.
    /// </summary>
    private WeaponObject selectedWeapon;
    private WeaponObject testedWeapon;

    public GameObject characterModel;

    public Image weaponDetailsImage;
    public Text forceLabel;
    public Text damageLabel;
    public Text accuracyLabel;
    public Text distanceLabel;
    public Text ammoLabel;
    public Text detailAmmoCostLabel;
    public Text ammoCartridgesLabel;
    public Slider forceSlider;
    public Slider damageSlider;
    public Slider accuracySlider;
    public Slider distanceSlider;
    public Text softMoneyLabel;
    public Text hardMoneyLabel;

    public Sprite softIcon;
    public Sprite hardIcon;
    private MainMenuModalWindow modalWindow;

    public WeaponTrialModalWindow weaponTrialModelWindow;
    public GameObject weaponTrialTimer;
    private UnityAction weaponTrialOkAction;

    private UnityAction yesPurchaseAction;
    private UnityAction noPurchaseAction;
    /// <summary>
    /// Holds "soft" or "hard" between a buy click and the confirmation callback, so purchaseYes
    /// knows which balance to charge.
    /// </summary>
    private string purchaseType;

    /// <summary>
    /// Chooses which category group showWeapons activates: "secondary", "main" or "special".
    /// </summary>
    public string weaponWheelType;

    public Text secondaryAvailableLabel;
    public Text mainAvailableLabel;
    public Text specialAvailableLabel;

    public WeaponUnlockables weaponUnlockables;

    public RealtimeTimer realtimeTimer;

    /// <summary>
    /// Order matters: the saved records must be collected before convertWeapons can look them up by
    /// name, and money must be cached before any button check. The details button stays
    /// non-interactable until weaponSelected runs.
    /// </summary>
    public void initialize(IMainMenuView view, IMainMenuPresenter presenter, GameData data)
    {
        this.view = view;
        this.presenter = presenter;
        this.gameData = data;
        getGameDataWeapons();
        convertWeapons();
        getMoneyValues();
        detailsButton.GetComponent<Button>().interactable = false;
        // Bought status is synced before availability so checkAllWeaponAvailableStatus can tell
        // bought-but-unavailable weapons apart; that method also saves, which needs presenter
        // already assigned.
        checkAllWeaponBoughtStatus();
        checkAllWeaponsWatchedStatus();
        checkAllWeaponAvailableStatus();
        checkAllWeaponAmmo();
        checkAllWeaponsWatchedStatus();
        showWeaponsAvailableLabels();
        // Fetched last; it is first needed when a purchase confirmation opens.
        modalWindow = MainMenuModalWindow.Instance();
    }

    public void showMarketScreen()
    {
        showWeaponsAvailableLabels();
        detailsButton.SetActive(false);
        detailsScreen.SetActive(false);
        marketScreen.SetActive(true);
        characterScreen.SetActive(false);
        hideWeaponsWheelScreen();
        marketScreenButton.GetComponent<Image>().sprite = marketScreenEnabledSprite;
        characterScreenButton.GetComponent<Image>().sprite = characterScreenDisabledSprite;
    }

    public void showCharacterScreen()
    {
        marketScreen.SetActive(false);
        characterScreen.SetActive(true);
        marketScreenButton.GetComponent<Image>().sprite = marketScreenDisabledSprite;
        characterScreenButton.GetComponent<Image>().sprite = characterScreenEnabledSprite;
        // Both tab buttons are hidden once the character screen is open.
        marketScreenButton.SetActive(false);
        characterScreenButton.SetActive(false);
        characterModel.SetActive(true);
    }

    /// <summary>
    /// Clears isAvailable only on weapons in the current unlocked list, then empties that list so
    /// later passes over objects do nothing until checkWeaponsAvailabilityByLevel refills it.
    /// </summary>
    public void resetWeaponAvailabilityByLevel(int level)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].isAvailable = false;
        }
        objects = new WeaponObject[0] { };
    }

    public void checkWeaponsAvailabilityByLevel(int level)
    {
        // Replaces the unlocked list for this level. Each weapon in it that was not yet available
        // is switched on and lights the market button's new-weapon marker once per newly unlocked
        // weapon; weapons already available trigger nothing.
        objects = weaponUnlockables.getCurrentUnlockedWeapons(weaponObjects, level);
        for (int i = 0; i < objects.Length; i++)
        {
            if (!objects[i].isAvailable)
            {
                objects[i].isAvailable = true;
                view.setMarketButtonNewWeaponEnabled();
            }
        }
        // Refreshes wheel views, counters and the selected weapon's buttons so they match the new
        // availability.
        checkAllWeaponAvailableStatus();
        showWeaponsAvailableLabels();
        checkBuyButtons();
    }

    /// <summary>
    /// Counts, per category, the weapons that are available or already bought and writes them as
    /// "owned-or-open / total"; for example 2 usable secondaries out of 4 show as "2 / 4". A bought
    /// weapon counts even when it is not in the unlocked set.
    /// </summary>
    public void showWeaponsAvailableLabels()
    {
        int availableSecondaryWeapons = 0;
        int availableMainWeapons = 0;
        int availableSpecialWeapons = 0;

        for (int i = 0; i < secondaryWeaponObjects.Length; i++)
        {
            if (secondaryWeaponObjects[i].GetComponent<WeaponObject>().isAvailable || secondaryWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableSecondaryWeapons++;
            }
        }
        for (int i = 0; i < mainWeaponObjects.Length; i++)
        {
            if (mainWeaponObjects[i].GetComponent<WeaponObject>().isAvailable || mainWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableMainWeapons++;
            }
        }
        for (int i = 0; i < specialWeaponObjects.Length; i++)
        {
            if (specialWeaponObjects[i].GetComponent<WeaponObject>().isAvailable || specialWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableSpecialWeapons++;
            }
        }

        secondaryAvailableLabel.text = availableSecondaryWeapons + " / " + secondaryWeaponObjects.Length;
        mainAvailableLabel.text = availableMainWeapons + " / " + mainWeaponObjects.Length;
        specialAvailableLabel.text = availableSpecialWeapons + " / " + specialWeaponObjects.Length;
    }

    /// <summary>
    /// Opens the wheel, refreshes bought views and per-weapon info, then activates only the group
    /// named by weaponWheelType and deactivates the other two. Any other value leaves each group's
    /// active state as it was.
    /// </summary>
    public void showWeapons()
    {
        showWeaponsWheelScreen();
        checkAllWeaponBoughtStatus();
        fillInfoPanel();
        if (weaponWheelType == "secondary")
        {
            for (int i = 0; i < secondaryWeaponObjects.Length; i++)
            {
                secondaryWeaponObjects[i].SetActive(true);
            }
            for (int i = 0; i < mainWeaponObjects.Length; i++)
            {
                mainWeaponObjects[i].SetActive(false);
            }
            for (int i = 0; i < specialWeaponObjects.Length; i++)
            {
                specialWeaponObjects[i].SetActive(false);
            }
        }
        if (weaponWheelType == "main")
        {
            for (int i = 0; i < secondaryWeaponObjects.Length; i++)
            {
                secondaryWeaponObjects[i].SetActive(false);
            }
            for (int i = 0; i < mainWeaponObjects.Length; i++)
            {
                mainWeaponObjects[i].SetActive(true);
            }
            for (int i = 0; i < specialWeaponObjects.Length; i++)
            {
                specialWeaponObjects[i].SetActive(false);
            }
        }
        if (weaponWheelType == "special")
        {
            for (int i = 0; i < secondaryWeaponObjects.Length; i++)
            {
                secondaryWeaponObjects[i].SetActive(false);
            }
            for (int i = 0; i < mainWeaponObjects.Length; i++)
            {
                mainWeaponObjects[i].SetActive(false);
            }
            for (int i = 0; i < specialWeaponObjects.Length; i++)
            {
                specialWeaponObjects[i].SetActive(true);
            }
        }
    }

    public void fillInfoPanel()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].fillWeaponInfo(gameData);
        }
    }

    public void hideWeaponsWheelScreen()
    {
        weaponWheelScreen.SetActive(false);
    }

    public void showWeaponsWheelScreen()
    {
        marketScreenButton.SetActive(false);
        characterScreenButton.SetActive(false);
        weaponWheelScreen.SetActive(true);
        marketScreen.SetActive(false);
        characterScreen.SetActive(false);
    }

    /// <summary>
    /// Registers this object for Appodeal rewarded-video callbacks and shows the ad; the trial
    /// starts only from onRewardedVideoFinished, and a load failure goes to
    /// onRewardedVideoFailedToLoad.
    /// </summary>
    public void testModePressed()
    {
        AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(this);
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Puts the selected weapon into trial mode with three refills of ammo; with ammoIncreaseAmount
    /// 10 it gets 30 rounds. checkBuyButtons then hides the purchase controls and shows the trial
    /// timer.
    /// </summary>
    public void testModeActivate()
    {
        weaponTrialModalWindowActivate();
        realtimeTimer.startWeaponDemo();
        weaponTrialTimer.SetActive(true);
        selectedWeapon.isTrial = true;
        selectedWeapon.ammo = selectedWeapon.ammoIncreaseAmount * 3;
        checkBuyButtons();
    }

    /// <summary>
    /// Ends a trial: checkTrialedWeapons first turns any weapon still flagged isTrial but not yet
    /// tested into a tested one, so the loop below catches it. Each weapon with wasTested set is
    /// reset to three refills of ammo and has discountCost called, then watched flags are reloaded
    /// from saved records, the buttons and details refresh, and everything is saved.
    /// </summary>
    public void testModeFinished()
    {
        checkTrialedWeapons();
        foreach (WeaponObject weapon in weaponObjects)
        {
            if (weapon.wasTested)
            {
                weapon.isTrial = false;
                weapon.ammo = weapon.ammoIncreaseAmount * 3;
                weapon.wasTested = true;
                weapon.discountCost();
            }
        }
        checkAllWeaponsWatchedStatus();
        checkBuyButtons();
        setDetailsValues();
        saveGameData();
    }

    private void checkTestedWeapons()
    {
        foreach(WeaponObject weapon in weaponObjects)
        {
            if (weapon.wasTested && !weapon.bought)
            {
                testModeFinished();
            }
        }
    }

    /// <summary>
    /// Converts an active trial into a finished one: a weapon with isTrial set and wasTested clear
    /// gets the opposite pair of flags.
    /// </summary>
    private void checkTrialedWeapons()
    {
        foreach(WeaponObject weapon in weaponObjects)
        {
            if (!weapon.wasTested && weapon.isTrial)
            {
                weapon.isTrial = false;
                weapon.wasTested = true;
            }
        }
    }

    /// <summary>
    /// Opens the trial notice with a single OK button; pressing it only reports a "weapon_trial"
    /// event to AppMetrica.
    /// </summary>
    private void weaponTrialModalWindowActivate()
    {
        weaponTrialOkAction = new UnityAction(weaponOkAction);
        weaponTrialModelWindow.choice1ButtonSimple(weaponTrialOkAction);
    }

    private void weaponOkAction()
    {
        AppMetrica.Instance.ReportEvent("weapon_trial");
    }

    /// <summary>
    /// The presenter decides how the details screen opens; it is given the market screen.
    /// </summary>
    public void showDetailsButtonPressed()
    {
        presenter.weaponDetailsScreenPressed(marketScreen);
    }

    /// <summary>
    /// Needs selectedWeapon set. Only the buy button for the weapon's currency type is shown, and
    /// ammo count and icon only appear for an owned weapon.
    /// </summary>
    public void showDetailsScreen()
    {
        if (selectedWeapon.weaponBuyTypeString == "soft")
        {
            weaponBuyButtonSoft.SetActive(true);
            weaponBuyButtonHard.SetActive(false);
        }
        if (selectedWeapon.weaponBuyTypeString == "hard")
        {
            weaponBuyButtonSoft.SetActive(false);
            weaponBuyButtonHard.SetActive(true);
        }
        detailsScreen.SetActive(true);
        if (selectedWeapon.bought)
        {
            ammoLabel.gameObject.SetActive(true);
            ammoSprite.SetActive(true);
        }
        else
        {
            ammoLabel.gameObject.SetActive(false);
            ammoSprite.SetActive(false);
        }
        detailAmmoCostLabel.text = selectedWeapon.ammoCostAmount.ToString();
        checkBuyButtons();
        checkAmmoButton();
        // Cross-fades from the wheel to the details panel; the market screen and details button
        // are hidden so only the details panel stays interactive.
        UIAnimations.weaponListFadeOut(weaponWheelScreen);
        UIAnimations.weaponDetailsMarketFadeIn(detailsScreen);
        marketScreen.SetActive(false);
        hideDetailsButton();
        detailsScreen.SetActive(true);
        setDetailsValues();
        // Tells the view this weapon has been looked at.
        view.weaponViewed(selectedWeapon);
    }

    private void hideDetailsButton()
    {
        detailsButton.SetActive(false);
    }

    /// <summary>
    /// Re-syncs bought and availability views on the way back, since a purchase on the details
    /// screen changes them.
    /// </summary>
    public void hideDetailsScreen()
    {
        detailsScreen.SetActive(false);
        checkAllWeaponBoughtStatus();
        checkAllWeaponAvailableStatus();
        UIAnimations.weaponListFadeIn(weaponWheelScreen);
        UIAnimations.weaponDetailsMarketFadeOut(detailsScreen);
    }

    /// <summary>
    /// Each stat label is the localized stat name followed directly by the value, and the matching
    /// slider is set to the same value; ammo, cartridges, name, both costs and the detail image
    /// come from selectedWeapon as well.
    /// </summary>
    private void setDetailsValues()
    {
        forceLabel.text = GetLocalizedLabel.getLabel("Force") + selectedWeapon.force;
        damageLabel.text = GetLocalizedLabel.getLabel("Damage") + selectedWeapon.damage;
        accuracyLabel.text = GetLocalizedLabel.getLabel("Accuracy") + selectedWeapon.accuracy;
        distanceLabel.text = GetLocalizedLabel.getLabel("Distance") + selectedWeapon.distance;
        ammoLabel.text = selectedWeapon.ammo.ToString();
        ammoCartridgesLabel.text = selectedWeapon.ammoCartriges.ToString();

        forceSlider.value = selectedWeapon.force;
        damageSlider.value = selectedWeapon.damage;
        accuracySlider.value = selectedWeapon.accuracy;
        distanceSlider.value = selectedWeapon.distance;
        weaponName.text = selectedWeapon.weaponDisplayName.ToString();
        buySoftCostLabel.text = selectedWeapon.weaponCostSoft.ToString();
        buyHardCostLabel.text = selectedWeapon.weaponCostHard.ToString();
        weaponDetailsImage.sprite = selectedWeapon.detailTexture;
    }

    /// <summary>
    /// Lets another screen open details for a given weapon by setting it as selected before asking
    /// the presenter to open the screen.
    /// </summary>
    public void showDetailsFromBriefing(WeaponObject weapon)
    {
        selectedWeapon = weapon;
        presenter.weaponDetailsScreenPressed(marketScreen);
        Debug.Log("details");
    }

    /// <summary>
    /// Clears the selected look on every weapon before marking the new one, so only one appears
    /// selected, and enables the details button.
    /// </summary>
    public void weaponSelected(WeaponObject selectedWeapon)
    {
        this.selectedWeapon = selectedWeapon;
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].weaponUnselected();
        }
        this.selectedWeapon.weaponSelected();
        detailsButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Refreshes the cached balances from gameData; the labels are only written when both are
    /// assigned, so the call also works without them.
    /// </summary>
    public void getMoneyValues()
    {
        softMoneyAmount = gameData.getSoftMoneyAmount();
        hardMoneyAmount = gameData.getHardMoneyAmount();
        if (softMoneyLabel!=null && hardMoneyLabel!=null)
        {
            softMoneyLabel.text = softMoneyAmount.ToString();
            hardMoneyLabel.text = hardMoneyAmount.ToString();
        }
    }

    /// <summary>
    /// Picks the controls for selectedWeapon; nothing happens when none is selected. A trial hides
    /// ammo, buy and bought buttons and shows the timer; a finished trial always hides the timer.
    /// The later branches all require isTrial false, so a trial weapon keeps its purchase controls
    /// hidden.
    /// </summary>
    public void checkBuyButtons()
    {
        if (selectedWeapon != null)
        {
            weaponTrialTimer.SetActive(false);
            if (selectedWeapon.isTrial)
            {
                weaponTrialTimer.SetActive(true);
                ammoButton.SetActive(false);
                buySoftButton.gameObject.SetActive(false);
                buyHardButton.gameObject.SetActive(false);
                boughtButton.gameObject.SetActive(false);
            }
            else if (isTrialModeActive() == false)
            {
                weaponTrialTimer.SetActive(false);
            }
            if (selectedWeapon.wasTested)
            {
                weaponTrialTimer.SetActive(false);
            }
            // Available but not owned: show the buy button for its currency. Both buttons are then
            // graded against cached money, but the helpers only touch an active button, so the
            // hidden one is not changed. With 400 soft money and a soft cost of 500 the soft
            // button is disabled and tinted notEnoughMoneyColor.
            if (selectedWeapon.bought == false && selectedWeapon.isAvailable && selectedWeapon.isTrial == false)
            {
                boughtButton.gameObject.SetActive(false);
                ammoButton.SetActive(false);
                anavailableLabel.SetActive(false);
                if (selectedWeapon.weaponBuyTypeString == "soft")
                {
                    buySoftButton.SetActive(true);
                }
                if (selectedWeapon.weaponBuyTypeString == "hard")
                {
                    buyHardButton.SetActive(true);
                }
                if (softMoneyAmount < selectedWeapon.weaponCostSoft)
                {
                    setWeaponBuyButtonUninteractable(buySoftButton.GetComponent<Button>());
                }
                else {
                    setWeaponBuyButtonInteractable(buySoftButton.GetComponent<Button>());
                }
                if (hardMoneyAmount < selectedWeapon.weaponCostHard)
                {
                    setWeaponBuyButtonUninteractable(buyHardButton.GetComponent<Button>());
                }
                else
                {
                    setWeaponBuyButtonInteractable(buyHardButton.GetComponent<Button>());

                }
            }
            else if (selectedWeapon.bought == false && selectedWeapon.isAvailable == false && selectedWeapon.isTrial == false)
            {
                buySoftButton.SetActive(false);
                buyHardButton.SetActive(false);
                boughtButton.gameObject.SetActive(false);
                anavailableLabel.SetActive(true);
                ammoButton.SetActive(false);
            }
            else if (selectedWeapon.bought == true && selectedWeapon.isAvailable == true && selectedWeapon.isTrial == false)
            {
                ammoButton.SetActive(true);
                anavailableLabel.SetActive(false);
                checkAmmoButton();
                buySoftButton.gameObject.SetActive(false);
                buyHardButton.gameObject.SetActive(false);
                boughtButton.gameObject.SetActive(true);
            }
            else if (selectedWeapon.bought == true && selectedWeapon.isAvailable == false && selectedWeapon.isTrial == false)
            {
                ammoButton.SetActive(true);
                anavailableLabel.SetActive(false);
                checkAmmoButton();
                buySoftButton.gameObject.SetActive(false);
                buyHardButton.gameObject.SetActive(false);
                boughtButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Ammo is buyable when its cost does not exceed the live soft balance from gameData and
    /// current ammo is no greater than ammoMaxAmount; with ammo 30 and max 30 the button is still
    /// enabled, at 31 it is disabled.
    /// </summary>
    private void checkAmmoButton()
    {
        if (selectedWeapon.ammoCostAmount <= gameData.getSoftMoneyAmount() && selectedWeapon.ammo <= selectedWeapon.ammoMaxAmount)
        {
            setWeaponBuyButtonInteractable(ammoButton.GetComponent<Button>());
        }
        else
        {
            setWeaponBuyButtonUninteractable(ammoButton.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Stops scrolling and makes weapon images ignore raycasts, so the wheel cannot be clicked
    /// while something else is on top; enableWeapons undoes both.
    /// </summary>
    public void disableWeapons()
    {
        scrollRect.enabled = false;
        for (int i =0; i<weaponObjects.Length;i++)
        {
            weaponObjects[i].GetComponent<Image>().raycastTarget = false;
        }
    }
    public void enableWeapons()
    {
        scrollRect.enabled = true;
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].GetComponent<Image>().raycastTarget = true;
        }
    }

    /// <summary>
    /// Opens the two-button confirmation; purchaseYes runs on confirm and purchaseNo on decline,
    /// which changes nothing.
    /// </summary>
    private void modalWindowActivate()
    {
        yesPurchaseAction = new UnityAction(purchaseYes);
        noPurchaseAction = new UnityAction(purchaseNo);
        modalWindow.choice2Buttons(yesPurchaseAction, noPurchaseAction);
    }

    /// <summary>
    /// Passes the selected weapon's cost in the currency chosen by purchaseType to gameData, then
    /// marks it bought and re-syncs ammo and bought views before reporting "weapon_purchase".
    /// </summary>
    private void purchaseYes()
    {
        if (purchaseType == "soft")
        {
            gameData.changeSoftMoneyValue(selectedWeapon.weaponCostSoft);
        }
        if (purchaseType == "hard")
        {
            gameData.changeHardMoneyValue(selectedWeapon.weaponCostHard);
        }
        weaponBought();
        checkAmmoButton();
        checkAllWeaponAmmo();
        checkAllWeaponBoughtStatus();
        AppMetrica.Instance.ReportEvent("weapon_purchase");
    }

    private void purchaseNo()
    {

    }

    /// <summary>
    /// Direct buy from a wheel entry: only an available, unbought weapon opens a confirmation, and
    /// only for buy types "soft" or "hard"; anything else does nothing, although selectedWeapon is
    /// still replaced.
    /// </summary>
    public void buyButtonClicked(WeaponObject weapon)
    {
        selectedWeapon = weapon;
        if (selectedWeapon.isAvailable && (!selectedWeapon.bought))
        {
            if (selectedWeapon.weaponBuyTypeString == "soft")
            {
                buyButtonSoftClicked();
            }
            else if (selectedWeapon.weaponBuyTypeString == "hard")
            {
                buyButtonHardClicked();
            }
        }
    }

    public void buyButtonSoftClicked()
    {
        purchaseType = "soft";
        modalWindowActivate();
    }

    public void buyButtonHardClicked()
    {
        purchaseType = "hard";
        modalWindowActivate();
    }

    /// <summary>
    /// Adds one refill and passes the ammo cost to gameData. Money and the ammo cap are not checked
    /// here; the ammo button's interactable state from checkAmmoButton governs when this can be
    /// pressed.
    /// </summary>
    public void buyAmmoClicked()
    {
        selectedWeapon.ammo += selectedWeapon.ammoIncreaseAmount;
        gameData.changeSoftMoneyValue(selectedWeapon.ammoCostAmount);
        saveGameData();
        checkAmmoButton();
        ammoLabel.text = selectedWeapon.ammo.ToString();
        getMoneyValues();
        AppMetrica.Instance.ReportEvent("ammo_purchase");
        view.playSound(MainMenuView.SoundType.BuyAmmo);
    }

    /// <summary>
    /// Marks the selected weapon bought and watched and saves before refreshing the cached money,
    /// so checkBuyButtons then sees the new balance. The purchase sound depends on the weapon's
    /// category.
    /// </summary>
    private void weaponBought()
    {
        selectedWeapon.bought = true;
        selectedWeapon.setWasWatched(true);
        saveGameData();
        getMoneyValues();
        checkBuyButtons();
        checkAmmoButton();
        presenter.saveGameData(gameData);
        if(selectedWeapon.category == WeaponObject.weaponCategory.secondary)
        {
            view.playSound(MainMenuView.SoundType.GunBuySecondary);
        }
        else if (selectedWeapon.category == WeaponObject.weaponCategory.main)
        {
            view.playSound(MainMenuView.SoundType.GunBuyMain);
        }
        else if (selectedWeapon.category == WeaponObject.weaponCategory.special)
        {
            view.playSound(MainMenuView.SoundType.GunBuySpecial);
        }
    }

    /// <summary>
    /// The bought look swaps in the bought sprite, hides the button's first child and the currency
    /// icon, and leaves the button visible but not clickable; the button needs at least one child.
    /// </summary>
    private void setWeaponBoughtView(WeaponObject weapon)
    {
        weapon.buyButton.GetComponent<Image>().sprite = weapon.boughtBuyButtonTexture;
        weapon.buyButton.transform.GetChild(0).gameObject.SetActive(false);
        weapon.buyButton.gameObject.SetActive(true);
        weapon.buyButton.interactable = false;
        weapon.buyType.enabled = false;
    }

    /// <summary>
    /// Restores the normal sprite and first child. Unavailable weapons hide the buy button;
    /// available ones show their cost and currency icon, with any type other than "soft" handled as
    /// hard. The button is clickable when the cost does not exceed the live balance; a cost equal
    /// to the balance still allows buying.
    /// </summary>
    private void setWeaponNotBoughtView(WeaponObject weapon)
    {
        weapon.buyButton.GetComponent<Image>().sprite = weapon.normalBuyButtonTexture;
        weapon.buyButton.transform.GetChild(0).gameObject.SetActive(true);
        if (weapon.isAvailable)
        {
            weapon.buyButton.gameObject.SetActive(true);
            weapon.buyType.enabled = true;
            if (weapon.weaponBuyTypeString == "soft")
            {
                weapon.buyCost.text = weapon.weaponCostSoft.ToString();
                weapon.buyType.sprite = softIcon;
                if (weapon.weaponCostSoft > gameData.getSoftMoneyAmount())
                {
                    weapon.buyButton.interactable = false;
                }
                else
                {
                    weapon.buyButton.interactable = true;
                }
            }
            else {
                weapon.buyCost.text = weapon.weaponCostHard.ToString();
                weapon.buyType.sprite = hardIcon;
                if (weapon.weaponCostHard > gameData.getHardMoneyAmount())
                {
                    weapon.buyButton.interactable = false;
                }
                else
                {
                    weapon.buyButton.interactable = true;
                }
            }
        }
        else
        {
            weapon.buyType.enabled = false;
            weapon.buyButton.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Copies bought flags from the saved records by index, so weaponObjects must not be longer
    /// than gameDataWeapons. Bought weapons get the bought look and are also marked watched.
    /// </summary>
    private void checkAllWeaponBoughtStatus()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].bought = gameDataWeapons[i].isBought;
        }
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            if (weaponObjects[i].bought)
            {
                setWeaponBoughtView(weaponObjects[i]);
                weaponObjects[i].setWasWatched(true);
            }
            else { setWeaponNotBoughtView(weaponObjects[i]); }
        }
    }

    /// <summary>
    /// Available weapons get the available look; unavailable ones look unavailable unless bought,
    /// in which case they are marked watched and still shown as available. The result is saved at
    /// once.
    /// </summary>
    private void checkAllWeaponAvailableStatus()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            if (weaponObjects[i].isAvailable)
            {
                weaponObjects[i].setWeaponAvailableView();
            }
            else if (!weaponObjects[i].bought)
            {
                weaponObjects[i].setWeaponUnavailableView();
            }
            else if (weaponObjects[i].bought)
            {
                weaponObjects[i].setWasWatched(true);
                weaponObjects[i].setWeaponAvailableView();
            }
        }
        saveGameData();
    }

    /// <summary>
    /// Loops over the saved records, so weaponObjects needs at least as many entries as
    /// gameDataWeapons.
    /// </summary>
    private void checkAllWeaponAmmo()
    {
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            weaponObjects[i].ammo = gameDataWeapons[i].ammo;
        }
    }

    /// <summary>
    /// Writes bought, ammo, watched, trial and tested flags of each WeaponObject into
    /// gameData.weapons, found by the name of the record at the same index, then passes the whole
    /// GameData to the presenter.
    /// </summary>
    public void saveGameData()
    {
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            gameData.weapons[gameDataWeapons[i].name].isBought = weaponObjects[i].bought;
            gameData.weapons[gameDataWeapons[i].name].ammo = weaponObjects[i].ammo;
            gameData.weapons[gameDataWeapons[i].name].wasWatched = weaponObjects[i].getWasWatched();
            gameData.weapons[gameDataWeapons[i].name].isTrial = weaponObjects[i].isTrial;
            gameData.weapons[gameDataWeapons[i].name].wasTested = weaponObjects[i].wasTested;
        }
        presenter.saveGameData(gameData);
    }

    public void checkAllWeaponsWatchedStatus()
    {
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            weaponObjects[i].setWasWatched(gameDataWeapons[i].wasWatched);
        }
    }

    public void checkAllWeaponsTrialStatus()
    {
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            weaponObjects[i].isTrial = gameDataWeapons[i].isTrial;
            weaponObjects[i].wasTested = gameDataWeapons[i].wasTested;
        }
    }

    /// <summary>
    /// Reads the isTrial flags of the records gathered by getGameDataWeapons, not the
    /// WeaponObjects, and returns true as soon as one is set.
    /// </summary>
    public bool isTrialModeActive()
    {
        foreach(GameData.Weapon weapon in gameDataWeapons)
        {
            if (weapon.isTrial)
            { return true; }
        }
        return false;
    }

    /// <summary>
    /// Fixes the index order every parallel loop relies on: nine named records, in this order, must
    /// line up with the weaponObjects array. A missing key makes the dictionary lookup throw.
    /// </summary>
    private void getGameDataWeapons()
    {
        List<GameData.Weapon> weaponsCollection = new List<GameData.Weapon> { };
        weaponsCollection.Add(gameData.weapons["pistol"]);
        weaponsCollection.Add(gameData.weapons["silencer"]);
        weaponsCollection.Add(gameData.weapons["uzi"]);
        weaponsCollection.Add(gameData.weapons["tes9"]);
        weaponsCollection.Add(gameData.weapons["m16"]);
        weaponsCollection.Add(gameData.weapons["ak47"]);
        weaponsCollection.Add(gameData.weapons["rifle"]);
        weaponsCollection.Add(gameData.weapons["shotgun"]);
        weaponsCollection.Add(gameData.weapons["rocket"]);
        gameDataWeapons = weaponsCollection.ToArray();
    }

    /// <summary>
    /// Copies the five saved fields onto each WeaponObject, looking each record up again by name
    /// through the index-aligned array.
    /// </summary>
    private void convertWeapons()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].bought = gameData.weapons[gameDataWeapons[i].name].isBought;
            weaponObjects[i].ammo = gameData.weapons[gameDataWeapons[i].name].ammo;
            weaponObjects[i].setWasWatched(gameData.weapons[gameDataWeapons[i].name].wasWatched);
            weaponObjects[i].isTrial = gameData.weapons[gameDataWeapons[i].name].isTrial;
            weaponObjects[i].wasTested = gameData.weapons[gameDataWeapons[i].name].wasTested;
        }
    }

    /// <summary>
    /// Acts only on a button that is active in the hierarchy; it enables it and tints all child
    /// texts and images with enoughMoneyColor. setWeaponBuyButtonUninteractable does the reverse
    /// with notEnoughMoneyColor.
    /// </summary>
    private void setWeaponBuyButtonInteractable(Button button)
    {
        if (button.IsActive())
        {
            Debug.Log("int");
            button.gameObject.SetActive(true);
            button.interactable = true;
            Text[] childrenTexts = button.GetComponentsInChildren<Text>();
            Image[] childrenImages = button.GetComponentsInChildren<Image>();
            for (int i = 0; i < childrenTexts.Length; i++)
            {
                childrenTexts[i].color = enoughMoneyColor;
            }
            for (int i = 0; i < childrenImages.Length; i++)
            {
                childrenImages[i].color = enoughMoneyColor;
            }
        }
    }

    private void setWeaponBuyButtonUninteractable(Button button)
    {
        Debug.Log("unint");
        if (button.IsActive())
        {
            button.gameObject.SetActive(true);
            button.interactable = false;
            Text[] childrenTexts = button.GetComponentsInChildren<Text>();
            Image[] childrenImages = button.GetComponentsInChildren<Image>();
            for (int i = 0; i < childrenTexts.Length; i++)
            {
                childrenTexts[i].color = notEnoughMoneyColor;
            }
            for (int i = 0; i < childrenImages.Length; i++)
            {
                childrenImages[i].color = notEnoughMoneyColor;
            }
        }
    }

    public void onRewardedVideoLoaded()
    {
    }

    /// <summary>
    /// A rewarded video that cannot load is reported through the view's energy error.
    /// </summary>
    public void onRewardedVideoFailedToLoad()
    {
            view.showEnergyError();
    }

    public void onRewardedVideoShown()
    {
    }

    /// <summary>
    /// A fully watched rewarded video starts the trial for the selected weapon; the reward amount
    /// and name are not read.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        testModeActivate();
    }

    public void onRewardedVideoClosed()
    {
    }
}
