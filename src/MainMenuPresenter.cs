/*
 * Connects a main-menu view to an interactor that loads and saves one shared GameData object, and
 * drives the market, briefing, loot box, level selection and in-app helpers from that data.
 * Initialize must run first: it stores the views, creates the interactor, loads gameData and only
 * then initializes the helpers, because every other method reads gameData. Navigation works as a
 * small state machine: each button handler sets menuState, and sometimes currentScreen or
 * previousScreen, then calls stateChanged to show that state's screen and banners. Handlers that
 * change data update gameData, save it through the interactor and refresh the view. Rewarded
 * videos report back through onRewardedVideoFinished, which grants according to currencyBuyType.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using Service;

/// <summary>
/// Implements the Appodeal rewarded-video listener so currencyBuyPressed can register this
/// presenter for video callbacks.
/// </summary>
public class MainMenuPresenter : MonoBehaviour,IMainMenuPresenter,IRewardedVideoAdListener {

	public IMainMenuView view;
	/// <summary>
	/// Created inside Initialize rather than injected, so it is null until Initialize has run.
	/// </summary>
	public IMainMenuInteractor interactor;
	private LootBoxController lootBoxController;
	private MarketView marketView;
	private BriefingManager briefingView;
	private MenuTutorialView tutorialView;
	private LevelSelectionView levelSelectionView;
	private inAppManager.InAppManager inAppManager;
	private LootBoxTypes.RewardType rewardType;

    /// <summary>
    /// The single live copy of saved data; saveGameData can replace the reference, and
    /// saveCurrentData writes whatever it currently points to.
    /// </summary>
    public GameData gameData;
	/// <summary>
	/// Filled by setupResolutions from the stored initial size and read by resolutionApply.
	/// </summary>
	private Resolution initialResolution;
    private Resolution midResolution;
    private Resolution lowResolution; 
    private Resolution newResolution;
	private bool canBack = true;

	/// <summary>
	/// Holds one of "Level Selection", "Main Screen" or "Briefing Screen"; backPressed compares
	/// against these exact strings.
	/// </summary>
	private string previousScreen;

	/// <summary>
	/// The screen object last passed by a handler; stateChanged hands it to view.backToMenu when
	/// returning to the main screen.
	/// </summary>
	private GameObject currentScreen;
	/// <summary>
	/// These flags mark overlays that sit on top of the current state. backPressed checks them in
	/// the order currency, free, energy and closes only the first one that is set.
	/// </summary>
	private bool isCurrencyScreen;
	private bool isEnergyScreen;
	private bool isFreeScreen;

	private float gameVolume;

	/// <summary>
	/// Each holds 1 or 0, mirroring the boolean settings in gameData; buttonClicked plays its click
	/// only when soundState is 1.
	/// </summary>
	private int musicState;
	private int soundState;
	/// <summary>
	/// One of "soft", "hard" or "energy". It selects both the in-app product in currencyBuyPressed
	/// and the grant in onRewardedVideoFinished.
	/// </summary>
	private string currencyBuyType;

    /// <summary>
    /// The tier 1 cost keeps its default of 0 because index 0 in currencyBuyPressed is the rewarded
    /// video, not a purchase.
    /// </summary>
    private float currencyCostSoft1;
    private float currencyCostSoft2 = 4.99f;
    private float currencyCostSoft3 = 14.99f;
    private float currencyCostSoft4 = 49.99f;

    private float currencyCostHard1;
    private float currencyCostHard2 = 4.99f;
    private float currencyCostHard3 = 14.99f;
    private float currencyCostHard4 = 49.99f;

    /// <summary>
    /// Tier 1 amounts are what onRewardedVideoFinished grants. Tiers 2 to 4 are only passed to
    /// view.showCurrency here, while the purchase itself goes through inAppManager.
    /// </summary>
    private int currencyRecieveAmountSoft1 = 1500;
    private int currencyRecieveAmountSoft2 = 100000;
    private int currencyRecieveAmountSoft3 = 500000;
    private int currencyRecieveAmountSoft4 = 2000000;

    private int currencyRecieveAmountHard1 = 1;
    private int currencyRecieveAmountHard2 = 50;
    private int currencyRecieveAmountHard3 = 200;
    private int currencyRecieveAmountHard4 = 1000;

    private int softReward = 1500;
    private int hardReward = 1;

    /// <summary>
    /// Read by stateChanged. Every navigation handler writes it before calling stateChanged.
    /// </summary>
    private MainMenu.MainMenuState menuState;

    public MainMenu.MainMenuState returnMenuState()
    {
        return menuState;
    }
    
	/// <summary>
	/// The order matters. gameData has to be loaded before marketView receives it, the language has
	/// to be set before checkSettingsValues displays it, and stateChanged shows the screen for the
	/// current menuState once everything else is ready.
	/// </summary>
	public void Initialize(IMainMenuView view, MarketView marketView, BriefingManager briefingView,MenuTutorialView tutorial,inAppManager.InAppManager manager,LootBoxController lootBoxController, LevelSelectionView levelSelectionView)
	{
		this.view = view;
		this.marketView = marketView;
		this.briefingView = briefingView;
		this.tutorialView = tutorial;
		this.inAppManager = manager;
		this.lootBoxController = lootBoxController;
		this.levelSelectionView = levelSelectionView;

		interactor = new MainMenuInteractor ();
		interactor.Initialize (this);
		gameData = interactor.loadData ();
		marketView.initialize (view, this, gameData);
		briefingView.initialize (view, this);
		this.inAppManager.init (this);
		calculateXp ();
		setupAppodeal ();
		Localization.language = gameData.getLanguage ();
		setupResolutions ();
		checkSettingsValues ();
		updateView ();
		view.updateEnergyBar (gameData.energy,gameData.energyMax);
		view.checkAdButton (gameData.adDisabled);
		stateChanged ();
		lootBoxController.init (view);
		view.updateAutoAimToggle (gameData.autoAim);
    }

	void checkNewWeapons()
	{
		weaponViewed (marketView.weaponObjects [0]);
	}
    
	/// <summary>
	/// Flags a newly unlocked weapon. If it has not been watched, the market button badge, the
	/// weapon's own label and its category badge are all turned on. If it has been watched, only
	/// the market button badge is turned off.
	/// </summary>
	public void weaponBecameAvailable(WeaponObject weaponObject)
	{
		if (!weaponObject.getWasWatched ()) {
			view.setMarketButtonNewWeaponEnabled ();
			weaponObject.newWeaponLableEnable ();
			if (weaponObject.category == WeaponObject.weaponCategory.secondary) {
				view.secondaryCategoryNewWeaponEnable ();
            }
			if (weaponObject.category == WeaponObject.weaponCategory.main) {
				view.mainCategoryNewWeaponEnable ();
            }
			if (weaponObject.category == WeaponObject.weaponCategory.special) {
				view.specialCategoryNewWeaponEnable ();
            }
		} else {
			view.setMarketButtonNewWeaponDisabled ();
		}
	}

	/// <summary>
	/// Hides this weapon's label, then sorts every market weapon into its category. Any category
	/// whose labels are all hidden loses its badge, and the market button loses its badge once all
	/// labels are hidden. An empty category passes TrueForAll and is cleared too.
	/// </summary>
	public void weaponViewed(WeaponObject weaponObject)
	{
		WeaponObject[] wepArray = marketView.weaponObjects;
		List<WeaponObject> weaponSecondary = new List<WeaponObject>();
		List<WeaponObject>weaponMain = new List<WeaponObject>();
		List<WeaponObject>weaponSpecial = new List<WeaponObject>();
		weaponObject.newWeaponLableDisable ();
		for (int i = 0; i < wepArray.Length; i++) {
			if (wepArray [i].category == WeaponObject.weaponCategory.secondary) {
				weaponSecondary.Add (wepArray[i]);
			}
			if (wepArray[i].category == WeaponObject.weaponCategory.main) {
				weaponMain.Add (wepArray[i]);
			}
			if (wepArray[i].category == WeaponObject.weaponCategory.special) {
				weaponSpecial.Add (wepArray[i]);
			}
		}
		if (weaponSecondary.TrueForAll (isWeaponViewed)) {
			view.secondaryCategoryNewWeaponDisable ();
		}

		if (weaponMain.TrueForAll (isWeaponViewed)) {
			view.mainCategoryNewWeaponDisable ();
        }

		if (weaponSpecial.TrueForAll (isWeaponViewed)) {
			view.specialCategoryNewWeaponDisable ();
        }

		if (wepArray.ToList ().TrueForAll (isWeaponViewed)) {
			view.setMarketButtonNewWeaponDisabled ();
        }
	}

	void resetWeaponObjectsViewed()
	{
		foreach (WeaponObject weaponObject in marketView.weaponObjects) {
			weaponObject.setWasWatched (false);
		}
	}

	/// <summary>
	/// Treats a weapon as viewed when its label object is inactive, not by its getWasWatched flag.
	/// </summary>
	bool isWeaponViewed(WeaponObject obj)
	{
		return !obj.newWeaponLabel.activeSelf;
	}
    
	/// <summary>
	/// Saves before recalculating, so the stored xp is already updated when calculateXp redraws the
	/// bar and unlocks weapons by level.
	/// </summary>
	public void addXp(int value)
	{
		int levelBeforeAddingXp = gameData.xp.getCurrentLevel();
		gameData.xp.addXp(value);
		saveCurrentData ();
		calculateXp ();
	}

	/// <summary>
	/// Redraws the xp bar from the level, the percent through that level and the raw xp figures. It
	/// then has marketView recheck which weapons the current level unlocks.
	/// </summary>
	void calculateXp()
	{
		int currentLevel = gameData.xp.getCurrentLevel();

		float xpPercentInCurrentLevelByXp = gameData.xp.getPercentInToLevel();

		float xpPercentInCurrentLevelByXpRounded = gameData.xp.getPercentInToLevel();
		view.updateXp (xpPercentInCurrentLevelByXp,currentLevel,gameData.xp.getCurrentXp(),gameData.xp.getCurrentXpReq());
		marketView.checkWeaponsAvailabilityByLevel (gameData.xp.getCurrentLevel());
	}

	/// <summary>
	/// Sets xp to 0 and saves it. It then re-locks weapons for the new level, clears every
	/// new-weapon label and badge, marks all weapons as unwatched, and finally redraws.
	/// </summary>
	public void resetXp()
	{
		gameData.xp.setXp (0);
		saveCurrentData ();
		marketView.resetWeaponAvailabilityByLevel (gameData.xp.getCurrentLevel());
		view.resetWeaponsNewLabel (marketView.weaponObjects);
		view.setMarketButtonNewWeaponDisabled ();
		view.secondaryCategoryNewWeaponDisable ();
		view.mainCategoryNewWeaponDisable ();
		view.specialCategoryNewWeaponDisable ();
		resetWeaponObjectsViewed ();
		calculateXp ();
    }

	/// <summary>
	/// Hides all three banner placements, so no banner stays visible whichever one was shown.
	/// </summary>
	public void hideBannerAds()
	{
		Appodeal.hide (Appodeal.BANNER);
		Appodeal.hide (Appodeal.BANNER_BOTTOM);
		Appodeal.hide (Appodeal.BANNER_TOP);
	}

	/// <summary>
	/// Initializes Appodeal for banners, then shows the bottom banner.
	/// </summary>
	public void showBannerAds()
	{
		string appkey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.initialize (appkey, Appodeal.BANNER);
        Appodeal.confirm(Appodeal.BANNER);
		Appodeal.show (Appodeal.BANNER_BOTTOM);
	}

	/// <summary>
	/// Initializes rewarded video and interstitial ads, then hides banners right away; stateChanged
	/// decides later which banner to show.
	/// </summary>
	void setupAppodeal()
	{
		string appKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.disableLocationPermissionCheck ();
        Appodeal.confirm(Appodeal.SKIPPABLE_VIDEO);
		Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL);
		hideBannerAds ();
	}

	/// <summary>
	/// Refreshes every screen from gameData. Because it calls checkSettingsValues, each refresh
	/// also reapplies the saved quality level.
	/// </summary>
	public void updateView()
	{
		view.updateCurrency ();
		view.updateEnergyBar (gameData.energy,gameData.energyMax);
		view.updateLootBoxesCount (gameData.lootBoxesAmount);
		marketView.getMoneyValues ();
		checkSettingsValues ();
		marketView.checkAllWeaponsTrialStatus ();
		marketView.checkAllWeaponsWatchedStatus ();
		marketView.checkWeaponsAvailabilityByLevel (gameData.xp.getCurrentLevel ());
		levelSelectionView.updateView ();
		marketView.checkBuyButtons ();
    }

	public void addLootBox()
	{
		gameData.lootBoxesAmount++;
		saveCurrentData ();
		updateView ();
	}

	/// <summary>
	/// At 0 the count stays at 0 and nothing is saved or redrawn.
	/// </summary>
	public void removeLootBox()
	{
		if (gameData.lootBoxesAmount > 0) {
			gameData.lootBoxesAmount--;
			saveCurrentData ();
			updateView ();
		}
	}

	/// <summary>
	/// Goes through the same in-app handler a real purchase uses, so the grant, redraw and save
	/// follow one path.
	/// </summary>
	public void addSoftMoneyDebug()
	{
		inAppBoughtSoft (10000);
	}

	public void addHardMoneyDebug()
	{
		inAppBoughtHard (500);
	}

	/// <summary>
	/// Resets gameData first, so resetXp and updateView then work on the default values.
	/// </summary>
	public void resetGameDataDebug()
	{
		gameData.resetToDefaults ();
		resetXp ();
		updateView ();
	}

	public void saveEnergyTimerLastTimeChecked(double time)
	{
		gameData.energyTimerLastTimeChecked = time;
		saveCurrentData ();
	}

	public void saveWeaponDemoTimerLastTimeChecked(double time)
	{
		gameData.energyTimerLastTimeChecked = time;
		saveCurrentData ();
	}

	public double getEnergyTimerLastTimeChecked()
	{
		return gameData.energyTimerLastTimeChecked;
	}

	/// <summary>
	/// Converts the two stored booleans into the 1/0 form that the checkboxes and buttonClicked
	/// use.
	/// </summary>
	void checkMusicAndSoundStates()
	{
		bool sound = gameData.getSoundState ();
		bool music = gameData.getMusicState ();
		if (sound == true) {
			soundState = 1;
		} else {
			soundState = 0;
		}
		if (music == true) {
			musicState = 1;
		} else {
			musicState = 0;
		}
	}

	/// <summary>
	/// Stops at 0; a call with no energy left saves nothing.
	/// </summary>
	public void removeEnergy()
	{
		if (gameData.energy > 0) {
			gameData.energy--;
			saveCurrentData ();
			view.updateEnergyBar (gameData.energy, gameData.energyMax);
		}
	}

	/// <summary>
	/// Adds energy only when below the maximum, then clamps. For example, with a maximum of 5,
	/// energy 4 and value 3, the total of 7 is clamped to 5. At the maximum, nothing is saved and
	/// no sound plays.
	/// </summary>
	public void addEnergy(int value)
	{
		if (gameData.energy < gameData.energyMax) {
			gameData.energy += value;
            if (gameData.energy > gameData.energyMax)
            {
                gameData.energy = gameData.energyMax;
            }
			saveCurrentData ();
			view.updateEnergyBar (gameData.energy, gameData.energyMax);
			view.playSound (MainMenuView.SoundType.EnergyGain);
        }
	}
    
	/// <summary>
	/// Also clears the region selections in level selection before saving, then redraws the
	/// settings controls from the restored values.
	/// </summary>
	public void restoreDefaultSettings()
	{
		gameData.restoreDefaultSettings ();
		levelSelectionView.regionsView.hideAllSelections ();
		saveCurrentData ();
		checkSettingsValues ();
		view.playSound (MainMenuView.SoundType.RestoreSettings);
	}

	/// <summary>
	/// Pushes every stored setting to its control and applies the quality level immediately;
	/// musicState and soundState are refreshed first so their checkboxes are current.
	/// </summary>
	void checkSettingsValues()
	{
		Debug.Log ("checkSettingsValues");
		checkMusicAndSoundStates ();
		view.showQualityLevel (gameData.getQualityLevel ());
		qualityApply (gameData.getQualityLevel ());
		view.showLanguageChanged (Localization.language);
		view.showResolutionLevel (gameData.getResolutionLevel());
		view.showDifficultyLevel (gameData.getDifficultyLevel());
		view.showShadowsCheckbox (gameData.getShadowsValue ());
		view.showSensitivityLevel (gameData.getSensitivityLevel ());
		view.volumeChanged (gameData.getVolumeData ());
		view.showVolumeValue (gameData.getVolumeData());
		view.showMusicStateCheckbox (musicState);
		view.showSoundStateCheckBox (soundState);
	}

	public void returnToMainMenu()
	{
		menuState = MainMenu.MainMenuState.MainScreen;
		stateChanged ();
	}

	/// <summary>
	/// The only save path besides the direct interactor.saveData calls; it writes the current
	/// gameData reference.
	/// </summary>
	void saveCurrentData()
	{
		Debug.Log ("saved");
		interactor.saveData (gameData);
	}

	public void buttonClicked()
	{
		if (soundState == 1) {
			view.clickSound (); 
		}
	}

	/// <summary>
	/// Shows the bottom banner for every state while ads are enabled, then runs that state's
	/// branch, and always plays the click sound at the end regardless of soundState.
	/// </summary>
	void stateChanged()
	{
		view.hideLoading();
		if (!gameData.adDisabled) {
			Appodeal.show (Appodeal.BANNER_BOTTOM);
		}
        switch (menuState)
		{
			case MainMenu.MainMenuState.MainScreen: {
				if (!gameData.adDisabled) {
					Appodeal.show (Appodeal.BANNER_TOP);
				}
				// Returns using the screen last stored in currentScreen by a handler.
				view.backToMenu (currentScreen);
				break;
			}

			case MainMenu.MainMenuState.MarketWeapons: {
				if (!gameData.adDisabled) {
					Appodeal.show (Appodeal.BANNER_BOTTOM);
				}
				view.showMarket ();
				marketView.showMarketScreen ();
				marketView.checkWeaponsAvailabilityByLevel (gameData.xp.getCurrentLevel());
				AppMetrica.Instance.ReportEvent ("store_page_open");
				break;
			}

			case MainMenu.MainMenuState.MarketCharacter: {
				marketView.showCharacterScreen ();
				break;
			}

			case MainMenu.MainMenuState.MarketWeaponWheel: {
				if (!gameData.adDisabled) {
					Appodeal.show (Appodeal.BANNER_BOTTOM);
				}
				marketView.showWeapons ();
				marketView.hideDetailsScreen ();
				break;
			}

			case MainMenu.MainMenuState.WeaponDetails: {
				marketView.showDetailsScreen ();
				break;
			}

			case MainMenu.MainMenuState.Settings: {
				if (!gameData.adDisabled) {
					Appodeal.hide (Appodeal.BANNER);
				}
				view.showSettings ();
                AppMetrica.Instance.ReportEvent("settings_page_open");
                break;
			}

            // Spends one energy for each game start; briefingPressed lets the player reach the
            // briefing only while energy is above 0.
            case MainMenu.MainMenuState.Loading:
            {
                if (!gameData.adDisabled)
                {
                    Appodeal.show(Appodeal.BANNER_TOP);
                }
                gameData.energy--;
                view.updateEnergyBar (gameData.energy, gameData.energyMax);
                view.hideAllScreens();
                // The resolution is reapplied before the game loads.
                setupResolutions();

                
                // The save happens before loadGame, so the spent energy and chosen level are on
                // disk before the scene changes.
                saveCurrentData();

                view.loadGame(gameData.getLevelIndex(), !gameData.adDisabled);

                GameDataFileWork dfw = new GameDataFileWork();
                GameData data = dfw.LoadGameData();
                break;
            }

            case MainMenu.MainMenuState.FreeMode: {
				view.loadFreeMode();
				break;
			}

			case MainMenu.MainMenuState.More: {
				view.showMore ();
				break;
			}

			// There are three cases. If level1 is not completed and the menu tutorial is not done,
			// level index 2 is forced with a pistol, saved and loaded at once. If level1 is
			// completed but the tutorial is not, the tutorial starts. If both are done, normal
			// selection is shown. The remaining combination shows nothing new.
			case MainMenu.MainMenuState.LevelSelection: {
				
				if (!gameData.adDisabled) {
					Appodeal.show (Appodeal.BANNER_BOTTOM);
				}
                
				if (!gameData.levels["level1"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel] && !gameData.menuTutorialCompleted)
				{
					gameData.setLevelIndex (2);
					gameData.getNewAchievements ();
					gameData.selectedWeapons.Add("pistol");
					// Writes through GameDataFileWork directly instead of the interactor, just
					// before loadGame.
					GameDataFileWork dfw = new GameDataFileWork();
					dfw.SaveGameData(gameData);
					setupResolutions ();
					view.loadGame (2, !gameData.adDisabled);
				}
				else if (gameData.levels ["level1"].objectives [MainInGameLogic.WhatToDoAchievement.CompleteLevel] && !gameData.menuTutorialCompleted) {
					tutorialView.tutorialStart (gameData);
					view.showLevelSelection ();
				} else if (gameData.levels ["level1"].objectives [MainInGameLogic.WhatToDoAchievement.CompleteLevel] && gameData.menuTutorialCompleted) {
					view.showLevelSelection ();
					view.toggleMarketButton (true);
				}
              
				break;
			}

			// Hides banners, redraws the briefing and stores its selected weapons before the
			// market button is enabled.
			case MainMenu.MainMenuState.Briefing: {
				if (!gameData.adDisabled) {
					Appodeal.hide (Appodeal.BANNER);
				}
				view.showBriefing ();
				briefingView.updateView ();
				briefingView.saveSelectedWeapons ();
				view.toggleMarketButton (true);
				break;
			}
        
        }
		view.clickSound ();

	}

	/// <summary>
	/// Records where the market was opened from. From any other state, previousScreen keeps its old
	/// value, which backPressed will still use.
	/// </summary>
	public void marketPressed(GameObject screen)
	{
		if (menuState == MainMenu.MainMenuState.LevelSelection) {
			previousScreen = "Level Selection";
		}
        
		if (menuState == MainMenu.MainMenuState.MainScreen) {
			previousScreen = "Main Screen";
        }
        
		if (menuState == MainMenu.MainMenuState.Briefing) {
			previousScreen = "Briefing Screen";
        }

		currentScreen = screen;
		menuState = MainMenu.MainMenuState.MarketWeapons;
		stateChanged ();
	    
    }

	public void marketWeaponsPressed()
	{
		menuState = MainMenu.MainMenuState.MarketWeapons;
		stateChanged ();
	}

	public void characterPressed()
	{
		menuState = MainMenu.MainMenuState.MarketCharacter;
		stateChanged ();
	}

	public void showWeaponWheePressed()
	{
		menuState = MainMenu.MainMenuState.MarketWeaponWheel;
		stateChanged ();
	}

	/// <summary>
	/// stateChanged runs first so the market screen exists before the details open. menuState stays
	/// MarketWeapons, so backPressed returns to the briefing through previousScreen.
	/// </summary>
	public void marketFromBriefingPressed(WeaponObject weapon)
	{
		previousScreen = "Briefing Screen";
		menuState = MainMenu.MainMenuState.MarketWeapons;
		stateChanged ();
		marketView.showDetailsFromBriefing (weapon);
	}

	public void weaponDetailsScreenPressed(GameObject screen)
	{
		currentScreen = screen;
		menuState = MainMenu.MainMenuState.WeaponDetails;
		stateChanged ();
	}

	public void settingsPressed(GameObject screen)
	{
		currentScreen = screen;
		menuState = MainMenu.MainMenuState.Settings;
		stateChanged ();
	}

	/// <summary>
	/// Saving goes through saveGameData with the same object, so the reference does not change.
	/// </summary>
	public void autoAimPressed(bool value)
	{
		gameData.autoAim = value;
		saveGameData (gameData);
	}

	/// <summary>
	/// The language is applied and announced before it is stored, so visible text changes even if
	/// the save follows later.
	/// </summary>
	public void languageChanged(string value)
	{
		Localization.language = value;
		Localization.onLanguageChange ();
		gameData.setLanguage (value);
		saveGameData (gameData);
	}

	/// <summary>
	/// The panel is enabled only when at least 3 hard currency, the cost in energyBuyPressed, is
	/// available and energy is below 5. For example, hard 2 or energy 5 gives a disabled panel.
	/// </summary>
	public void showEnergyPanel()
	{
		isEnergyScreen = true;
		if (gameData.getHardMoneyAmount () >= 3 && gameData.energy < 5) {
			view.showEnergyPanel (true);
		} else {
			view.showEnergyPanel (false);
		}
	}

	/// <summary>
	/// Unknown type strings show no price list but still set isCurrencyScreen, so the next back
	/// press only hides the currency view.
	/// </summary>
	public void currencyScreenPressed(string type)
	{
		view.hideScrollViews ();
		currencyBuyType = type;
		if (currencyBuyType == "soft")
		{
			view.showCurrency (currencyCostSoft1,currencyCostSoft2,currencyCostSoft3,currencyCostSoft4,currencyRecieveAmountSoft1,currencyRecieveAmountSoft2,currencyRecieveAmountSoft3,currencyRecieveAmountSoft4);
		}
		if (currencyBuyType == "hard")
		{
			view.showCurrency (currencyCostHard1,currencyCostHard2,currencyCostHard3,currencyCostHard4,currencyRecieveAmountHard1,currencyRecieveAmountHard2,currencyRecieveAmountHard3,currencyRecieveAmountHard4);
		}
        
		isCurrencyScreen = true;
	}

	/// <summary>
	/// Grants through addEnergy and its clamp, so at maximum energy nothing is added.
	/// </summary>
	public void rewardEnergy()
	{
		addEnergy (1);
		saveCurrentData ();
		updateView ();
	}

	public void rewardHard()
	{
		// The video tier: onRewardedVideoFinished grants the reward once the video has been watched.
		currencyBuyType = "hard";
		currencyBuyPressed (0);
	}

	public void rewardSoft()
	{
		// The video tier: onRewardedVideoFinished grants the reward once the video has been watched.
		currencyBuyType = "soft";
		currencyBuyPressed (0);
	}

	/// <summary>
	/// Indexes 1 to 3 map to the soft or hard product of that tier, following currencyBuyType. Any
	/// other index except 0 and 10 does nothing.
	/// </summary>
	public void currencyBuyPressed(int amount)
	{
		if (amount == 0) {
			// The reward is granted once, by onRewardedVideoFinished, when the video has been watched.
			Appodeal.setRewardedVideoCallbacks (this);
			Appodeal.show (Appodeal.REWARDED_VIDEO);
		}
		if (amount == 1) {
			if (currencyBuyType == "soft") {
				inAppManager.BuyProductID (inAppManager.sMoney100k);
			}
			if (currencyBuyType == "hard") {
				inAppManager.BuyProductID (inAppManager.hMoney50);
			}
		}
		if (amount == 2) {
			if (currencyBuyType == "soft") {
				inAppManager.BuyProductID (inAppManager.sMoney500k);
			}
			if (currencyBuyType == "hard") {
				inAppManager.BuyProductID (inAppManager.hMoney200);
			}
		}
		if (amount == 3) {
			if (currencyBuyType == "soft") {
				inAppManager.BuyProductID (inAppManager.sMoney2m);
			}
			if (currencyBuyType == "hard") {
				inAppManager.BuyProductID (inAppManager.hMoney1000);
			}
		}
		// Overrides currencyBuyType, so the finished video grants energy instead of currency.
		if (amount == 10) {
			currencyBuyType = "energy";
			Appodeal.setRewardedVideoCallbacks (this);
			Appodeal.show (Appodeal.REWARDED_VIDEO);
		}
	}

	public void showLootBox()
	{
		// The screen is shown first: generateLootBoxes finds only the active boxes.
		view.showLootBox ();
		lootBoxController.generateLootBoxes ();
		view.playSound (MainMenuView.SoundType.OpenCase);
	}

	/// <summary>
	/// Closing the loot box screen is what consumes one box, through removeLootBox.
	/// </summary>
	public void hideLootBox()
	{
		view.hideLootBox ();
		removeLootBox ();
	}

	/// <summary>
	/// Applies one loot box reward, then saves and refreshes once for every type.
	/// </summary>
	public void collectLootBoxReward(LootBoxTypes.RewardType type)
	{
		switch (type) {
			case LootBoxTypes.RewardType.energy: {
	            // Energy is set straight to the maximum instead of being added.
	            gameData.energy = gameData.energyMax;
	            break;
			}
	        
			case LootBoxTypes.RewardType.ammo: {
				foreach (WeaponObject weaponObject in marketView.weaponObjects) {
					// Only bought weapons outside the special buy type get ammo, three times their
					// increase amount; an increase of 10 adds 30.
					if (weaponObject.bought && weaponObject.weaponBuyTypeString != "special") {
						weaponObject.ammo += weaponObject.ammoIncreaseAmount*3;
					}
	            }
				
				// Ammo lives on the weapon objects, so marketView saves them before the shared
				// save below.
				marketView.saveGameData ();
				break;
			}
	        case LootBoxTypes.RewardType.grenades: {

	            // Integer Range excludes its upper bound, so this yields 0 or 1, giving 3 or 5
	            // grenades.
	            int grenadesToReceive = UnityEngine.Random.Range(0, 2);

	            switch (grenadesToReceive)
	            {
	                case 0:
	                {
	                    gameData.grenadeAmount += 3;
	                    break;
	                }

	                case 1:
	                {
						gameData.grenadeAmount += 5;
	                    break;
	                }
	            }
	            break;
	        }
	        
	        case LootBoxTypes.RewardType.softmoney: {
	            // This yields 0, 1 or 2, giving 1500, 3000 or 4500. As in every grant here, the
	            // amount is passed negated, while energyBuyPressed passes a positive amount as its
	            // cost.
	            int softCoinsToReceive = UnityEngine.Random.Range(0, 3);
	            
	            switch (softCoinsToReceive)
	            {
	                case 0:
	                {
	                    gameData.changeSoftMoneyValue(-1500);
	                    break;
	                }
	                
	                case 1:
	                {
	                    gameData.changeSoftMoneyValue(-3000);
	                    break;
	                }
	                
	                case 2:
	                {
	                    gameData.changeSoftMoneyValue(-4500);
	                    break;
	                }
	            }
				break;
			}
			case LootBoxTypes.RewardType.hardmoney: {
	            // This yields 0, 1 or 2, giving 3, 5 or 7 hard currency, passed negated like the
	            // other grants.
	            int hardCoinsToReceive = UnityEngine.Random.Range(0, 3);
	            
	            switch (hardCoinsToReceive)
	            {
	                case 0:
	                {
	                    gameData.changeHardMoneyValue(-3);
	                    break;
	                }
	                
	                case 1:
	                {
	                    gameData.changeHardMoneyValue(-5);
	                    break;
	                }
	                
	                case 2:
	                {
	                    gameData.changeHardMoneyValue(-7);
	                    break;
	                }
	            }
	            break;
	        }
	    }
	    
	    saveCurrentData();
	    updateView();
	}

	/// <summary>
	/// Only starts the no-ads purchase; adRemoved is what sets adDisabled.
	/// </summary>
	public void adRemove()
	{
		inAppManager.BuyProductID (inAppManager.pNoAds);
	}

	/// <summary>
	/// Stores the flag before hiding banners, so stateChanged will no longer show them.
	/// </summary>
	public void adRemoved()
	{
		gameData.adDisabled = true;
		saveCurrentData ();
		view.adRemovedWindow ();
		view.checkAdButton (gameData.adDisabled);
		hideBannerAds ();
	}

	public void inAppConnectionError()
	{
		view.inAppConnectionFailed ();
	}

	/// <summary>
	/// Adds the purchased amount using the negated sign, then redraws the currency in both views
	/// before saving.
	/// </summary>
	public void inAppBoughtHard(int value)
	{
		gameData.changeHardMoneyValue (-value);
		view.updateCurrency ();
		marketView.getMoneyValues ();
		saveCurrentData ();
	}

	public void inAppBoughtSoft(int value)
	{
		gameData.changeSoftMoneyValue (-value);
		view.updateCurrency ();
		marketView.getMoneyValues ();
		saveCurrentData ();
	}

	/// <summary>
	/// Redraws both currency and energy, since a finished video may have granted either.
	/// </summary>
	void curencyBuyFinished()
	{
		saveCurrentData ();
		view.updateCurrency ();
		view.updateEnergyBar (gameData.energy, gameData.energyMax);
		marketView.getMoneyValues ();
	}

	public void playPressed(GameObject screen)
	{
		currentScreen = screen;
		menuState = MainMenu.MainMenuState.LevelSelection;
		stateChanged ();
	}

	/// <summary>
	/// Needs energy above 0 and a network connection. An offline device gets the connection error
	/// even with energy; with a connection and energy below 0, no branch matches.
	/// </summary>
	public void briefingPressed(GameObject screen)
	{
		if (gameData.energy > 0 && Application.internetReachability != NetworkReachability.NotReachable)
		{
			currentScreen = screen;
			menuState = MainMenu.MainMenuState.Briefing;
			stateChanged ();
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable) {
			view.inAppConnectionFailed ();
		}
		else if(gameData.energy == 0) {
			view.showEnergyError ();
		}
	}

	/// <summary>
	/// Moving to Loading makes stateChanged spend the energy, save and load the level already
	/// stored in gameData.
	/// </summary>
	public void startGame()
	{
		int levelIndex = gameData.getLevelIndex ();
		menuState = MainMenu.MainMenuState.Loading;
		stateChanged ();
	}

	public void freeScreenPressed()
	{
		isFreeScreen = true;
		view.showFree ();
	}

	public void morePressed(GameObject screen)
	{
		currentScreen = screen;
		menuState = MainMenu.MainMenuState.More;
		stateChanged ();
	}

	/// <summary>
	/// Overlays close first without changing menuState, and only a closed currency overlay on the
	/// main screen redraws the state. Otherwise the state steps back. WeaponDetails returns to the
	/// briefing when opened from there and to the weapon wheel otherwise; other market screens
	/// return to the market.
	/// </summary>
	public void backPressed()
	{
		view.toggleMarketButton (false);
		if (isCurrencyScreen) {
			view.hideCurrency ();
			isCurrencyScreen = false;
			if (menuState == MainMenu.MainMenuState.MainScreen)
				stateChanged ();
		} else if (isFreeScreen) {
			view.hideFree ();
			isFreeScreen = false;
		} else if (isEnergyScreen) {
			view.hideEnergyPanel ();
			isEnergyScreen = false;
		}
		else
		{
			if (menuState == MainMenu.MainMenuState.WeaponDetails) {
				if (previousScreen == "Briefing Screen") {
					menuState = MainMenu.MainMenuState.Briefing;
					previousScreen = "Main Screen";
				} else {
					menuState = MainMenu.MainMenuState.MarketWeaponWheel;
				}

			} else if (menuState == MainMenu.MainMenuState.MarketWeaponWheel) {
				menuState = MainMenu.MainMenuState.MarketWeapons;

			} else if (menuState == MainMenu.MainMenuState.MarketCharacter) {
				menuState = MainMenu.MainMenuState.MarketWeapons;

			} else if (menuState == MainMenu.MainMenuState.Briefing) {
				menuState = MainMenu.MainMenuState.LevelSelection;
			} else if (menuState == MainMenu.MainMenuState.More) {
				menuState = MainMenu.MainMenuState.MainScreen;
			} else if (previousScreen == "Level Selection") {
				menuState = MainMenu.MainMenuState.LevelSelection;
				previousScreen = "Main Screen";
			} else if (previousScreen == "Briefing Screen") {
				menuState = MainMenu.MainMenuState.Briefing;
				previousScreen = "Main Screen";
			} else {
				menuState = MainMenu.MainMenuState.MainScreen;
			}
            
			// Saving and reapplying quality here is what stores volume and quality changes, since
			// volumeChanged and qualityChanged do not save.
			stateChanged ();
			saveCurrentData ();
			qualityApply (gameData.getQualityLevel ());
		}

		view.playSound (MainMenuView.SoundType.BackButton);
	}

	/// <summary>
	/// Gives a fixed 1000 soft or 50 hard, passed negated like other grants; any other type only
	/// saves and redraws.
	/// </summary>
	public void buyCurrency(string type)
	{
		
		if (type == "soft") {
			gameData.changeSoftMoneyValue (-1000);
		}

		if (type == "hard") {
			gameData.changeHardMoneyValue (-50);
		}
	
		interactor.saveData (gameData);
		view.updateCurrency ();
	}

	/// <summary>
	/// Updates the label and gameData without saving; the next back press saves it.
	/// </summary>
	public void volumeChanged(float value)
	{
		gameVolume = value;
		gameData.setVolumeData (gameVolume);
		view.showVolumeValue (gameVolume);
	}

	/// <summary>
	/// Stores any value other than 1 as sound off.
	/// </summary>
	public void soundStateChanged(int value)
	{
		soundState = value;
		view.showSoundStateCheckBox(soundState);
		if (soundState == 1)
		{
			gameData.setSoundState (true);
		}
		else
		{
			gameData.setSoundState (false);
		}
		interactor.saveData (gameData);
	}

	public void musicStateChanged(int value)
	{
		musicState = value;
		view.showMusicStateCheckbox (musicState);
		if (musicState == 1)
		{
			gameData.setMusicState (true);
		}
		else
		{
			gameData.setMusicState (false);
		}
		interactor.saveData (gameData);
	}

	/// <summary>
	/// Stores the index and refreshes achievements for that level before saving.
	/// </summary>
	public void levelSelected(int index)
	{
		gameData.setLevelIndex (index);
		gameData.getNewAchievements ();
		interactor.saveData (gameData);
	}

	/// <summary>
	/// Only stored here; it takes effect when backPressed or checkSettingsValues calls
	/// qualityApply.
	/// </summary>
	public void qualityChanged(int value)
	{
		gameData.setQualityLevel (value);
    }

	/// <summary>
	/// Applied to the screen at once but saved only on the next back press.
	/// </summary>
	public void resolutionChanged(int value)
	{
		gameData.setResolutionLevel (value);
		resolutionApply (value);
	}
    
	/// <summary>
	/// Derives the other sizes from the stored initial size. For example, 1280x720 gives a middle
	/// size of 1920x1080 and a low size of 640x360.
	/// </summary>
	void setupResolutions()
	{
		initialResolution.width = gameData.initialResolutionWidth;
		initialResolution.height = gameData.initialResolutionHeight;
		Debug.Log (initialResolution.width.ToString ());
		Debug.Log (initialResolution.height.ToString ());

		midResolution.height = initialResolution.height * 3 / 2;
		midResolution.width = initialResolution.width * 3 / 2;
        lowResolution.height = initialResolution.height/2;
        lowResolution.width = initialResolution.width/2;
		resolutionApply(gameData.getResolutionLevel());
	}

	/// <summary>
	/// Level 0 is low, 1 is middle and 2 is the stored initial size; the screen is always set to
	/// fullscreen.
	/// </summary>
	void resolutionApply(int value)
	{
		Resolution resolutionToSet;
		resolutionToSet = new Resolution();
		if (value == 0)
		{
			resolutionToSet = lowResolution;
		}
		if (value == 1)
		{
			resolutionToSet = midResolution;
		}
		if (value == 2)
		{
			resolutionToSet = initialResolution;
		}
        
		Screen.SetResolution (resolutionToSet.width, resolutionToSet.height, true);
	}

	/// <summary>
	/// Trades 3 hard currency for one energy, then closes the energy panel through backPressed,
	/// which sees isEnergyScreen set.
	/// </summary>
	public void energyBuyPressed()
	{
		gameData.energy++;
		gameData.changeHardMoneyValue (3);
		updateView();
		backPressed ();
	}

	/// <summary>
	/// Maps setting 0, 1 and 2 to Unity quality levels 0, 3 and 5. Only the lowest setting turns
	/// the contrast effect off; any other value falls back to level 0 and leaves the effect as it
	/// was.
	/// </summary>
	void qualityApply(int value)
	{
		int qualityLevel = 0;
		if (value == 0) {
			qualityLevel = 0;
			view.toggleContrastEffect (false);
		}
		if (value == 1) {
			qualityLevel = 3;
			view.toggleContrastEffect (true);
		}
		if (value == 2) {
			qualityLevel = 5;
			view.toggleContrastEffect (true);
		}
		QualitySettings.SetQualityLevel (qualityLevel,true);
	}

	/// <summary>
	/// setShadowsValue takes no argument; the checkbox is redrawn from whatever value it leaves.
	/// </summary>
	public void shadowsChanged()
	{
		gameData.setShadowsValue ();
		view.showShadowsCheckbox (gameData.getShadowsValue ());
	}

	public void difficultyChanged(int value)
	{
		gameData.setDifficultyLevel (value);
	}

	public void sensitivityChanged(float value)
	{
		gameData.setSensitivityLevel (value);
	}

	public GameData getGameData()
	{
		return gameData;
	}

	/// <summary>
	/// Replaces the shared reference before saving, so every later read uses the passed object.
	/// </summary>
	public void saveGameData(GameData data)
	{
		gameData = data;
		saveCurrentData ();
	}

	public void onRewardedVideoLoaded() {
		
	}

	/// <summary>
	/// A failed load shows the same connection error as a failed in-app purchase.
	/// </summary>
	public void onRewardedVideoFailedToLoad() {
		view.inAppConnectionFailed ();
	}

	public void onRewardedVideoShown() {
        
	}

	public void onRewardedVideoFinished(int amount, string name) {
		// This runs for any rewarded video shown with this presenter as listener. currencyBuyType
		// decides the grant: soft 1500, hard 1 or one energy. It is set by currencyScreenPressed,
		// rewardSoft and rewardHard, or to "energy" by index 10. Only an amount of 0 grants, but
		// the save and refresh run either way.
		if (amount == 0) {
			if (currencyBuyType == "soft") {
				gameData.changeSoftMoneyValue (-currencyRecieveAmountSoft1);
			}
			if (currencyBuyType == "hard") {
				gameData.changeHardMoneyValue (-currencyRecieveAmountHard1);
			}
			if (currencyBuyType == "energy") {
				gameData.energy++;
			}
		}
		curencyBuyFinished ();
	}

	public void onRewardedVideoClosed() {

	}
}
