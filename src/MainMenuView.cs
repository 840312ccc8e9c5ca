/*
 * Runs the main menu's UI as a passive view. Button handlers pass user actions to an
 * IMainMenuPresenter, and the presenter calls back into the public show, hide and update methods
 * to switch screens and refresh sliders, labels and sounds. Awake creates that presenter on the
 * same GameObject and gives it this view and the sibling views, so every method that forwards to
 * the presenter needs Awake to have run first. Screen changes are built from private show and hide
 * helpers. These set GameObjects active or inactive, the shared background blur and the top bar,
 * some through UIAnimations and some after a delayed Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MaterialUI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityStandardAssets.ImageEffects;
using inAppManager;
using PromoSDKApi;

//Класс UI главного экрана меню.
public class MainMenuView : MonoBehaviour, IMainMenuView
{
    public MarketView marketView;
	public BriefingManager briefingView;
	public LoadingScreen loadingView;
	public InAppManager inAppManager;
	public LootBoxController lootBoxController;
    public Dropdown dropdown;
    public Canvas mainCanvas;

    /// <summary>
    /// Awake always replaces this with a newly added MainMenuPresenter, so a value assigned in the
    /// Inspector is never used.
    /// </summary>
    public IMainMenuPresenter presenter;

    public Image background;
    public Image background2;

    public Button marketButton;
    public GameObject topBar;
    public GameObject loading;
    public GameObject backgroundBlur;
    public GameObject languagePopup;
    public GameObject resetToDefaultsButton;

    public RealtimeTimer energyTimer;
    public Text energyTimerLabel;
    public Text weaponDemoTimerLabel;
        
    public GameObject marketScreen;
    public GameObject briefingScreen;
    public GameObject settingsScreen;
    public GameObject moreScreen;
    
    public GameObject scrollView;
    public GameObject levelSelectionScreen;
    public GameObject currencyScreen;
    public GameObject freeScreen;

    public LevelSelectionView levelSelectionView;
	
    public Text qualityLevelLabel;
    public Text difficultyLabel;
	
    public Slider energySlider;
	
    public MaterialButton adRemoveButton;
    public Text sliderValueLabel;
    public Slider shadowsToggle;
    public Slider difficultySlider;
    public Slider sensitivitySlider;
    public Slider qualitySlider;
    public Slider resolutionSlider;
    public Slider volumeSlider;
    public Slider soundToggle;
    public Slider musicToggle;
    public Slider xpSlider;

    public Text xpLevelLabel;

    public AudioSource soundSource;
    public AudioSource musicAudio;

    public MenuTutorialView tutorial;

    // Modal Window Energy
    public EnergyErrorWindow energyModalWindow;
    public InAppConnectionFailedWindow inAppConnectionFailedWindow;
    public InAppAdRemoved inAppAdRemovedWindow;

    public Sprite energyIcon;
    public Sprite networkErrorSprite;

    /// <summary>
    /// Each modal activation builds a new delegate and stores it here before giving it to the
    /// window as its single button action.
    /// </summary>
    private UnityAction okEnergyErrorAction;
    private UnityAction okInAppConnectionErrorAction;
    private UnityAction okAdRemovedAction;

    public GameObject characterModel;
    public GameObject energyPanel;

    public Text currencyCostLabel1;

    public Sprite currencySpriteSoft1;
    public Sprite currencySpriteSoft2;
    public Sprite currencySpriteSoft3;
    
    public Sprite currencySpriteHard1;
    public Sprite currencySpriteHard2;
    public Sprite currencySpriteHard3;
    
    public Image currencyImage1;
    public Image currencyImage2;
    public Image currencyImage3;
    public Image currencyImage4;

    public Text currencyRecieveLabel1;
    public Text currencyRecieveLabel2;
    public Text currencyRecieveLabel3;
    public Text currencyRecieveLabel4;

    public GameObject backButton;
    public GameObject marketButtonNewWeaponLabel;

    public Text debugXPLabel;

    public BloomAndFlares bloom;
    public ContrastEnhance contrast;
	
    public GameObject newWeaponLabelSecondary;
    public GameObject newWeaponLabelMain;
    public GameObject newWeaponLabelSpecial;
	
    public GameObject lootBoxScreen;
    public GameObject newLootBoxesSprite;
	public Text lootBoxesCountLabel;
	public Button lootBoxOpenButton;
	public Color lootBoxesDisabledColor;
	public Color lootBoxesEnabledColor;
	public Image lootBoxesSprite;

    public Image[] currencyTypeIcons;
    public Sprite currencyTypeIconSoft;
    public Sprite currencyTypeIconHard;

    public Text inappBuyLabel1;
    public Text inappBuyLabel2;
    public Text inappBuyLabel3;

    /// <summary>
    /// Selects the MainMenuSounds clip that playSound puts on soundSource. Click has no member
    /// here; clickSound plays it instead.
    /// </summary>
    public enum SoundType
    {
        EnergyGain,
        LevelUp,
        OpenCase,
        GainReward,
        BackButton,
        RestoreSettings,
        GunBuySecondary,
        GunBuyMain,
        GunBuySpecial,
        BuyAmmo,
        ModalWindow,
        BuyGrenade
    }
    
    public Toggle russianToggle;
    public Toggle englishToggle;
    public Toggle autoAimToggle;

    public ToggleGroup languageToggleGroup;
    public ToggleGroup autoAimToggleGroup;

    public RectTransform currencyScreenContent;

    /// <summary>
    /// Captured in Awake so that showCurrency can put the currency list back where it was at
    /// startup each time the screen opens.
    /// </summary>
    private Vector3 currencyContentAnchoredPosition;

    public MainMenuSounds sounds;

    public GameObject energyBuyButton;

    public GameObject debugButton;

    void Awake()
    {
        // AddComponent creates the presenter at run time. Initialize must run before
        // energyTimer.init, because that call reads the last-checked time from the presenter.
        presenter = (IMainMenuPresenter)gameObject.AddComponent(typeof(MainMenuPresenter));
        presenter.Initialize(this, marketView, briefingView, tutorial, inAppManager, lootBoxController, levelSelectionView);

        energyTimer.init(this, presenter.getEnergyTimerLastTimeChecked());

        // Taken before anything can scroll the content, so it records the resting position.
        currencyContentAnchoredPosition = currencyScreenContent.anchoredPosition;
    }

    public IMainMenuPresenter getMainMenuPresenter()
    {
        return presenter;
    }

    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding Escape goes back one
        // step. It is ignored while the tutorial runs.
        if(Input.GetKeyDown( KeyCode.Escape ) && !tutorial.isTutorial )
        { 
            backButtonPressed();
        }
    }

    public void hideBannerAds()
    {
        presenter.hideBannerAds();
    }

    public void showBannerAds()
    {
        presenter.showBannerAds();
    }

    /// <summary>
    /// Clears the new-weapon marker on each weapon in the array; an empty array does nothing.
    /// </summary>
    public void resetWeaponsNewLabel(WeaponObject[] weapons)
    {
        for(int i = 0; i < weapons.Length;i++)
        {
            weapons[i].newWeaponLableDisable();
        }
    }

    /// <summary>
    /// These six methods only show or hide the per-category new-weapon markers; the caller decides
    /// when.
    /// </summary>
    public void secondaryCategoryNewWeaponEnable()
    {
        newWeaponLabelSecondary.SetActive(true);
    }
    public void mainCategoryNewWeaponEnable()
    {
        newWeaponLabelMain.SetActive(true);
    }

    public void specialCategoryNewWeaponEnable()
    {
        newWeaponLabelSpecial.SetActive(true);
    }

    public void secondaryCategoryNewWeaponDisable()
    {
        newWeaponLabelSecondary.SetActive(false);
    }
    public void mainCategoryNewWeaponDisable()
    {
        newWeaponLabelMain.SetActive(false);
    }
    public void specialCategoryNewWeaponDisable()
    {
        newWeaponLabelSpecial.SetActive(false);
    }

    public void weaponBecameAvailable(WeaponObject weaponObject)
    {
        presenter.weaponBecameAvailable(weaponObject);
    }

    public void weaponViewed(WeaponObject weaponObject)
    {
        presenter.weaponViewed(weaponObject);
    }

    public void setMarketButtonNewWeaponEnabled()
    {
        marketButtonNewWeaponLabel.SetActive(true);
    }

    public void setMarketButtonNewWeaponDisabled()
    {
        marketButtonNewWeaponLabel.SetActive(false);
    }

    public void buttonPressed()
    {
        presenter.buttonClicked();
    }

    public void addSoftMoneyDebug()
    {
        presenter.addSoftMoneyDebug();
    }

    public void addHardMoneyDebug()
    {
        presenter.addHardMoneyDebug();
    }

    public void resetGameDataDebug()
    {
        presenter.resetGameDataDebug();
    }

    public void addXpDebug(int value)
    {
        presenter.addXp(value);
    }

    public void resetXp()
    {
        presenter.resetXp();
    }

    /// <summary>
    /// xpValue goes straight into the slider, so it must already be on the slider's scale. The
    /// debug label shows current over required XP, for example 150 and 400 give "150 / 400".
    /// </summary>
    public void updateXp(float xpValue, int levelValue, int xpCur, int xpReq)
    {
        xpSlider.value = xpValue;
        //Update LevelBar Label
        xpLevelLabel.text = levelValue.ToString();
        debugXPLabel.text = xpCur.ToString() + " / " + xpReq.ToString(); 
    }

	public void addLootBox()
	{
		presenter.addLootBox();
	}

	public void removeLootBox()
	{
		presenter.removeLootBox();
	}

	/// <summary>
	/// Zero disables the open button, hides the badge and the counter, and dims the sprite. Any
	/// other count, including a negative one, takes the enabled branch and shows the number as it
	/// is.
	/// </summary>
	public void updateLootBoxesCount(int count)
	{
		if(count == 0)
		{
			lootBoxOpenButton.interactable = false;
			newLootBoxesSprite.SetActive(false);
			lootBoxesCountLabel.gameObject.SetActive(false);
			lootBoxesSprite.color = lootBoxesDisabledColor;
		}else{
			lootBoxOpenButton.interactable = true;
			newLootBoxesSprite.SetActive(true);
			lootBoxesCountLabel.gameObject.SetActive(true);
			lootBoxesCountLabel.text = count.ToString();
			lootBoxesSprite.color = lootBoxesEnabledColor;
        }
	}

	public void showLootBox()
	{
		lootBoxScreen.SetActive(true);
	}

	public void hideLootBox()
	{
		lootBoxScreen.SetActive(false);
	}

	public void openLootBoxPressed()
	{
		presenter.showLootBox();
	}

	public void closeLootBoxPressed()
	{
		presenter.hideLootBox();
	}

    public void collectLootBoxReward(LootBoxTypes.RewardType type)
    {
        presenter.collectLootBoxReward(type);
    }

	/// <summary>
	/// Puts the readable time string on the label, then passes only the numeric value to the
	/// presenter to store.
	/// </summary>
	public void saveEnergyTimerLastTimeChecked(double value, string universalTime)
	{
		//debug
		energyTimerLabel.text = universalTime;

		presenter.saveEnergyTimerLastTimeChecked(value);
	}

	public void saveWeaponDemoTimerLastTimeChecked(double value, string universalTime)
	{
		//debug
		weaponDemoTimerLabel.text = universalTime;

		presenter.saveWeaponDemoTimerLastTimeChecked(value);
	}
		
	public void restoreDefaultSettingsPressed()
	{
		presenter.restoreDefaultSettings();
	}

	/// <summary>
	/// true means ads are already removed, so the remove-ads button is disabled; false enables it.
	/// </summary>
	public void checkAdButton(bool value)
	{
		adRemoveButton.interactable=!value;
	}

	public void adRemovedWindow()
	{
		adRemovedModalWindowActivate();
	}

	public void inAppConnectionFailed()
	{
		inAppConnectionErrorModalWindowActivate();
	}

	public void adRemovePressed()
	{
		presenter.adRemove ();
	}

	public void addEnergy(int value)
	{
		presenter.addEnergy(value);
	}

	public void energyBuyPressed()
	{
		presenter.energyBuyPressed();
	}

	public void removeEnergy()
	{
		presenter.removeEnergy();
	}

	/// <summary>
	/// The slider takes the raw value, while the label shows value over maximum, for example 3 and
	/// 5 give "3/5". The slider's own maximum is not changed here.
	/// </summary>
	public void updateEnergyBar(int value, int valueMax)
	{
		energySlider.value = value;
		sliderValueLabel.text = value.ToString() + "/" + valueMax.ToString ();
	}

	public void updateWeaponDemoTimer(int value, int valueMax)
	{
		weaponDemoTimerLabel.text = value.ToString();
	}

	public void showEnergyError()
	{
		energyErrorModalWindowActivate();
	}

	// ==============================  Energy Modal Window  ==============================
	private void energyErrorModalWindowActivate()
	{
		// The window gets the energy icon, the localized "no_energy" text and an action that sends
		// an analytics event when it is invoked.
		okEnergyErrorAction = new UnityAction(energyOkAction);
		energyModalWindow.choice1Button(okEnergyErrorAction, energyIcon, GetLocalizedLabel.getLabel ("no_energy"));
	}

	private void energyOkAction()
	{
		AppMetrica.Instance.ReportEvent("energy_error");
	}

	private void inAppConnectionErrorModalWindowActivate()
	{
		okInAppConnectionErrorAction = new UnityAction(inAppConnectionOkAction);
		inAppConnectionFailedWindow.choice1ButtonSimpleWithIcon(okInAppConnectionErrorAction, networkErrorSprite);
	}

	
	private void inAppConnectionOkAction()
	{	
	}

	private void adRemovedModalWindowActivate()
	{
		okAdRemovedAction = new UnityAction(adRemovedAction);
		inAppAdRemovedWindow.choice1ButtonSimple(okAdRemovedAction);
	}

	private void adRemovedAction()
	{
		AppMetrica.Instance.ReportEvent("ad_removed");
	}
	// ============================== End Energy Modal Window  ==============================


	public void languageChanged(string value)
	{
		presenter.languageChanged(value);
	}

	/// <summary>
	/// Only "RU" and "EN" are recognized, and a toggle is changed only if it is not already on. Any
	/// other code leaves both toggles as they are.
	/// </summary>
	public void showLanguageChanged(string value)
	{
		if (value == "RU" && !russianToggle.isOn)
			russianToggle.isOn = true;
		else if (value == "EN" && !englishToggle.isOn)
			englishToggle.isOn = true;
	}

	void hideLanguagePopup()
	{
		UIAnimations.unloadScreen(languagePopup);
		// Invoke finds hidePopup by name after 2 s, which gives the unload animation time before
		// the popup is deactivated.
		Invoke("hidePopup", 2.0f);
	}

	void hidePopup()
	{
		languagePopup.SetActive(false);
	}

    public void clickSound()
    {
        soundSource.clip = sounds.Click;
        soundSource.Play();
    }

	/// <summary>
	/// Play restarts soundSource with the chosen clip and cuts off whatever it was playing. A value
	/// with no case keeps the previous clip and plays it again.
	/// </summary>
	public void playSound(SoundType type)
	{
        switch (type)
        {
            case SoundType.EnergyGain:
                soundSource.clip = sounds.EnergyGain;
                break;
            case SoundType.LevelUp:
                soundSource.clip = sounds.LevelUp;
                break;
            case SoundType.OpenCase:
                soundSource.clip = sounds.OpenCase;
                break;
            case SoundType.GainReward:
                soundSource.clip = sounds.GainReward;
                break;
            case SoundType.BackButton:
                soundSource.clip = sounds.BackButton;
                break;
            case SoundType.RestoreSettings:
                soundSource.clip = sounds.RestoreSettings;
                break;
            case SoundType.GunBuySecondary:
                soundSource.clip = sounds.GunBuySecondary;
                break;
            case SoundType.GunBuyMain:
                soundSource.clip = sounds.GunBuyMain;
                break;
            case SoundType.GunBuySpecial:
                soundSource.clip = sounds.GunBuySpecial;
                break;
            case SoundType.BuyAmmo:
                soundSource.clip = sounds.BuyAmmo;
                break;
            case SoundType.ModalWindow:
                soundSource.clip = sounds.ModalWindow;
                break;
            case SoundType.BuyGrenade:
                soundSource.clip = sounds.BuyGrenade;
                break;

        }

        soundSource.Play();
	}
		
	public void backButtonPressed()
	{
		presenter.backPressed();
	}

	public void freeModeButtonPressed()
	{
		presenter.freeScreenPressed();
	}

	public void marketButtonPressed()
	{
		presenter.marketPressed(marketScreen);
	}

	public void marketWeaponsPressed()
	{
		presenter.marketWeaponsPressed();
	}

	public void characterPressed()
	{
		presenter.characterPressed();
	}

	public void weaponWheelScreenPressed(string type)
	{
		// Set before the presenter call so that the market view already holds the requested wheel
		// type when the presenter reacts.
		marketView.weaponWheelType = type;
		presenter.showWeaponWheePressed();
	}

	public void marketFromBriefingPressed(WeaponObject weapon)
	{
		presenter.marketFromBriefingPressed (weapon);
	}

	public void moreButtonPressed()
	{
		presenter.morePressed(moreScreen);
	}

	public void briefingButtonPressed()
	{
		presenter.briefingPressed(briefingScreen);
	}

	public void playButtonPressed()
	{
		presenter.playPressed(levelSelectionScreen);
	}

	public void settingsButtonPressed()
	{
		presenter.settingsPressed(settingsScreen);
	}

	public void toggleBloomEffect(bool value)
	{
		bloom.enabled = value;
	}

	public void toggleContrastEffect(bool value)
	{
		contrast.enabled = value;
	}

	public void hideScrollViews()
	{
		scrollView.SetActive(false); 
	}

	/// <summary>
	/// Returns to the main screen by showing the scroll view and hiding the market, settings, more
	/// and loading elements.
	/// </summary>
	public void backToMenu(GameObject screen)
	{
		showMainScreen();
		backgroundBlur.SetActive(false);
		hideMarketScreen();
		hideSettingsScreen();
		hideMoreScreen();
		hideLoading();
	}

	public void toggleMarketButton(bool value)
	{
		marketButton.gameObject.SetActive(value);
	}

	/// <summary>
	/// The market opens over the main screen, so briefing, level selection and the main scroll view
	/// are hidden along with it.
	/// </summary>
	public void showMarket()
	{
		showMarketScreen ();
		hideBriefingScreen();
		hideLevelSelectionScreen ();
		hideMainScreen();
	}

	public void showMore()
	{
        // Looks up the PromoSDK object in the scene on each call and asks it to open its browser.
        PromoSDK sdk = FindObjectOfType<PromoSDK>();
	    sdk.OpenBrowser("");
    }
	
	public void showBriefing()
	{
		showBriefingScreen();
	}

	public void showSettings()
	{
		showSettingsScreen();
		marketButton.gameObject.SetActive(false);
		hideMainScreen();
		// Deactivating and then reactivating the reset button makes Unity run OnDisable and then
		// OnEnable on its components each time settings open.
		resetToDefaultsButton.SetActive(false);
		resetToDefaultsButton.SetActive(true);
	}

	public void testModalVindow(GameObject go)
	{
		// Flips the object's active state on each call.
		if(go.active)
			go.SetActive(false);
		else
			go.SetActive(true);
	}

	public void autoAimPressed()
	{
		presenter.autoAimPressed(autoAimToggle.isOn);
	}

	/// <summary>
	/// Copies a stored setting onto the auto-aim toggle; autoAimPressed sends the toggle's state
	/// the other way.
	/// </summary>
	public void updateAutoAimToggle(bool value)
	{
		if(value)
		{
			autoAimToggle.isOn=true;
		}
		else
		{
			autoAimToggle.isOn=false;
		}
	}

	public void showLevelSelection()
	{
        // Briefing and market are hidden before the main screen, so level selection is left as the
        // only screen shown.
        hideBriefingScreen();
        showLevelSelectionScreen();
        hideMarketScreen();
        hideMainScreen();
	}

	public void energyButtonPressed()
	{
		presenter.showEnergyPanel();
	}

	/// <summary>
	/// The caller decides on each opening whether the buy button inside the panel can be pressed.
	/// </summary>
	public void showEnergyPanel(bool isBuyButtonActive)
	{
		energyPanel.SetActive(true);
		energyBuyButton.GetComponent<MaterialButton>().interactable = isBuyButtonActive;
	}

	public void hideEnergyPanel()
	{
		energyPanel.SetActive(false);
	}

    /// <summary>
    /// With no network, all three buy buttons show the localized "buyMarket" text instead of store
    /// prices. Otherwise they show the localized prices of three hard-money products from
    /// inAppManager.
    /// </summary>
    public void currencyButtonPressed(string type)
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            inappBuyLabel1.text = GetLocalizedLabel.getLabel("buyMarket");
            inappBuyLabel2.text = GetLocalizedLabel.getLabel("buyMarket");
            inappBuyLabel3.text = GetLocalizedLabel.getLabel("buyMarket");
        }
        else
        {
            inappBuyLabel1.text = inAppManager.getLocalizedPriceById(inAppManager.hMoney1000);
            inappBuyLabel2.text = inAppManager.getLocalizedPriceById(inAppManager.hMoney200);
            inappBuyLabel3.text = inAppManager.getLocalizedPriceById(inAppManager.hMoney50);
        }

        // "soft" and "hard" choose the sprite set, and the fourth image reuses the third sprite.
        // Any other type keeps the previous sprites but still reaches the presenter.
        if(type == "soft")
        {
            currencyImage1.sprite = currencySpriteSoft1;
            currencyImage2.sprite = currencySpriteSoft2;
            currencyImage3.sprite = currencySpriteSoft3;
            currencyImage4.sprite = currencySpriteSoft3;

            foreach (Image img in currencyTypeIcons)
            {
                img.sprite = currencyTypeIconSoft;
            }
        }

        if(type == "hard")
        {
            currencyImage1.sprite = currencySpriteHard1;
            currencyImage2.sprite = currencySpriteHard2;
            currencyImage3.sprite = currencySpriteHard3;
            currencyImage4.sprite = currencySpriteHard3;

            foreach (Image img in currencyTypeIcons)
            {
                img.sprite = currencyTypeIconHard;
            }
        }

        presenter.currencyScreenPressed(type);
    }

    public void freeScreenPressed()
    {
        presenter.freeScreenPressed();
    }

    public void showFree()
    {
        freeScreen.SetActive(true);
        characterModel.SetActive(false);
    }

    public void hideFree()
    {
        freeScreen.SetActive(false);
    }

    public void rewardSoft()
    {
        presenter.rewardSoft();
    }

    public void rewardHard()
    {
        presenter.rewardHard();
    }

    public void rewardEnergy()
    {
        // Energy rewards go down the same presenter path as a currency purchase, with a fixed
        // amount of 10.
        presenter.currencyBuyPressed(10);
    }

    public void showCurrency(float cost1, float cost2, float cost3, float cost4, int recieve1, int recieve2, int recieve3, int recieve4)
    {
        // Resets the scroll position so the list always opens at its startup position.
        currencyScreenContent.anchoredPosition = currencyContentAnchoredPosition;

        // The first receive label has no "+" prefix, so 100 shows as "100" while 50 in the second
        // slot shows as "+ 50".
        currencyRecieveLabel1.text = recieve1.ToString();
        currencyRecieveLabel2.text = "+ " + recieve2.ToString();
        currencyRecieveLabel3.text = "+ " + recieve3.ToString();
        currencyRecieveLabel4.text = "+ " + recieve4.ToString();

        showCurrencyScreen();
        // Market weapons stay disabled while the currency screen is open; hideCurrency turns them
        // back on.
        marketView.disableWeapons();
    }

    public void currencyBuyPressed(int amount)
    {
        presenter.currencyBuyPressed(amount);
    }

    public void hideCurrency()
    {
        hideCurrencyScreen();
        marketView.enableWeapons();
    }

    public void buyCurrencyPressed(string type)
    {
        presenter.buyCurrency(type);
    }

    public void updateCurrency()
    {
        // Asks both views that show money to read the amounts again after a change.
        this.marketView.getMoneyValues(); 
        this.levelSelectionView.setMoneyAmounts();
    }

    public void loadFreeMode()
    {
        
    }

	public void loadGame(int levelIndex, bool isAdsEnabled)
	{
		// Hides every menu screen before the loading view starts the level with the given index
		// and ads flag.
		hideAllScreens ();
		hideMainScreen ();
		showLoading ();
		loadingView.loadLevel(levelIndex, isAdsEnabled);
	}

	public void hideLoading()
	{
		loading.SetActive(false);
	}

	public void showLoading()
	{
		hideBriefingScreen();
		hideBackButton ();
	}
		
	public void toggleSoundState(float value)
	{
		// The slider's float is cast to int, which truncates toward zero: 1.0 becomes 1 and 0.9
		// becomes 0.
		presenter.soundStateChanged((int) value);
	}

	public void toggleMusicState(float value)
	{
		presenter.musicStateChanged((int) value);
	}

	public void levelSelected(int index)
	{
		presenter.levelSelected(index);
	}

	public void startGame()
	{
		presenter.startGame();
	}

	/// <summary>
	/// Leaves the more screen and the loading object as they are; backToMenu handles those.
	/// </summary>
	public void hideAllScreens()
	{
		hideBackButton();
		hideBriefingScreen();
		hideCurrencyScreen();
		hideFree();
		hideLevelSelectionScreen ();
		hideMainScreen();
		hideMarketScreen();
		hideSettingsScreen();
	}

	public void volumeChanged(float value)
	{
		presenter.volumeChanged(value);
	}

	public void showVolumeValue(float value)
	{
		// Sets both the global listener volume and soundSource's own volume, then moves the slider
		// to match.
		AudioListener.volume = value;
		soundSource.volume = value;
		volumeSlider.gameObject.GetComponent<Slider>().value = value;
	}

	public void setQualityLevel(float value)
	{
		presenter.qualityChanged((int) value);
	}

	public void changeResolutionPressed(float value)
	{
		presenter.resolutionChanged((int) value);
	}

	public void setShadowsPressed()
	{
		Debug.Log ("Shadows changed");
		presenter.shadowsChanged();
        
	}

	public void setDifficultyPressed(float value)
	{
		presenter.difficultyChanged((int) value);
	}

	public void setSensitivityPressed(float value)
	{
		presenter.sensitivityChanged(value);
	}

	public void showResolutionLevel(int value)
	{
		resolutionSlider.value = value;
	}

	public void showQualityLevel(int value)
	{
		qualitySlider.value = value;
	}

	/// <summary>
	/// The mapping is inverted: true puts the slider at 0 and false puts it at 1.
	/// </summary>
	public void showShadowsCheckbox(bool value)
	{
        if (value)
        {
            shadowsToggle.value = 0f;
        }
        if (!value)
        {
            shadowsToggle.value = 1f;
        }
	}

	public void showDifficultyLevel(int value)
	{
		difficultySlider.value = value;
		// Only 0, 1 and 2 have fixed labels. Any other value moves the slider but leaves the
		// previous label text.
		if(value == 0)
		{
			difficultyLabel.text = "Низкая";
		}
		if(value == 1)
		{
			difficultyLabel.text = "Средняя";
		}
		if(value == 2)
		{
			difficultyLabel.text = "Сложная";
		}
	}

	public void showSensitivityLevel(float value)
	{
		sensitivitySlider.value = value;
	}

	public void showSoundStateCheckBox(int value)
	{
		// Only 1 counts as on. Any other value mutes soundSource by setting its volume to 0, which
		// replaces the volume that showVolumeValue set.
		if(value==1)
		{
			soundSource.volume = 1;
			soundToggle.value = 1f;
		}
		else
		{
			soundSource.volume = 0;
			soundToggle.value = 0f;
		}
	}

	public void showMusicStateCheckbox(int value)
	{
		if(value==1)
		{
			musicToggle.value = 1f;
			// Music is switched by enabling or disabling the AudioSource component itself rather
			// than by changing its volume.
			musicAudio.enabled = true;
		}
		else
		{
			musicToggle.value = 0f;
			musicAudio.enabled = false;
		}
	}

	private void showBackButton()
	{
        // The top bar stays hidden while the tutorial runs; hideBackButton slides it out without
        // that check.
        if(!tutorial.isTutorial)
		    UIAnimations.topBarSlideIn(topBar.gameObject);
	}

	public void hideBackButton()
	{
		UIAnimations.topBarSlideOut(topBar.gameObject);
    }

	private void showSettingsScreen()
	{
        languagePopup.SetActive(false);
        // The blur sits behind settings and is turned off again in hideSettingsScreen.
        backgroundBlur.SetActive(true);
		showBackButton();
        UIAnimations.loadScreen2(settingsScreen);

        Debug.Log ("Settings shown");
	}

	private void hideSettingsScreen()
	{
        backgroundBlur.SetActive(false);
        settingsScreen.SetActive(false);
		hideBackButton();
		UIAnimations.unloadScreen2(settingsScreen);
	}

	private void showMainScreen()
	{
		// Undoes hideMainScreen: background2 fades in, the blur fades out, the scroll view is
		// active again and the top bar slides away.
		hideLevelSelectionScreen();
		marketScreen.gameObject.SetActive(false);
		UIAnimations.objectFadeInAlpha(background2.gameObject);
		UIAnimations.backgroundBlackFadeOut(backgroundBlur.gameObject);
		scrollView.gameObject.SetActive(true);
		hideBackButton();
	}

	private void hideMainScreen()
	{
		UIAnimations.objectFadeOutAlpha(background2.gameObject);
		UIAnimations.backgroundBlackFadeIn(backgroundBlur.gameObject);
		UIAnimations.objectSlideRight(scrollView.gameObject);
		// scrollView is deactivated here and again 0.5 s later by mainScreenGameObjectDisable,
		// which Invoke finds by name.
		scrollView.gameObject.SetActive(false);
		Invoke("mainScreenGameObjectDisable",0.5f);
	}

	void mainScreenGameObjectDisable()
	{
		scrollView.SetActive(false);
	}

	private void showMarketScreen()
	{
		hideLevelSelectionScreen();
		// Level selection is closed first so that only the market is shown behind the top bar, and
		// the market button is hidden while the market is open.
		showBackButton();
		UIAnimations.objectFadeIn(marketScreen);
		marketButton.gameObject.SetActive(false);
	}

	private void hideMarketScreen()
	{
		marketScreen.SetActive(false);
	}

	void marketGameObjectDisable()
	{
		marketScreen.SetActive(false);
	}

	private void showMoreScreen()
	{
		showBackButton();
		UIAnimations.objectFadeIn(moreScreen);
	}

	void disableMoreScreen()
	{
		moreScreen.SetActive(false);
	}

	private void hideMoreScreen()
	{
		hideBackButton();
		UIAnimations.objectFadeOut(moreScreen);
		// The fade-out runs first, and the object is deactivated after 0.5 s through a name-based
		// Invoke.
		Invoke("disableMoreScreen", 0.5f);
	}

	private void showLevelSelectionScreen()
	{
		// The screen is made active before its load animation starts, and it is initialized again
		// with fresh game data on each opening.
		levelSelectionScreen.SetActive(true);
		UIAnimations.loadScreen(levelSelectionScreen);
		showBackButton();
		levelSelectionView.initialize(presenter.getGameData(), this);
	}

	void levelSelectionGameObjectDisable()
	{
		levelSelectionScreen.SetActive(false);
	}

	private void hideLevelSelectionScreen()
	{
		// The screen is deactivated in the same call that starts its unload animation.
		UIAnimations.unloadScreen(levelSelectionScreen);
		levelSelectionScreen.SetActive(false);
	}

	public void showBriefingScreen()
	{
		// Market and level selection are hidden so the briefing is shown on its own.
		hideMarketScreen();
		hideLevelSelectionScreen();
		UIAnimations.loadScreen(briefingScreen);
		briefingScreen.SetActive(true);
	}

	void briefingScreenGameObjectDisable()
	{
		briefingScreen.SetActive(false);
	}

	public void hideBriefingScreen()
	{
		briefingScreen.SetActive(false);
	}

	private void showCurrencyScreen()
	{
        backgroundBlur.SetActive(true);
        currencyScreen.SetActive(true);
		showBackButton();
		// The market button and the character model are hidden here but are not restored by
		// hideCurrencyScreen.
		marketButton.gameObject.SetActive(false);
		characterModel.SetActive(false);
	}

	private void hideCurrencyScreen()
	{
        backgroundBlur.SetActive(false);
        currencyScreen.SetActive(false);
	}

	//Методы для демо-миссии
    public void ToPlayMenu()
    {
        // Follows the same route as the Play button, so the presenter receives
        // levelSelectionScreen.
        playButtonPressed();
    }
}
