// The MainMenu scene: the menu canvas with its screens (map, market, briefing, settings, currency
// shop, loot boxes, loading), the menu tutorial and the modal windows. The generic filler makes the
// objects the code looks up by field; this builder sets what it cannot guess: the screens' places,
// the nine market weapons and eight map regions, slider ranges, values and the buttons' handlers.
using System;
using System.Linq;
using inAppManager;
using MaterialUI;
using PromoSDKApi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the whole MainMenu hierarchy in code from one entry point, Build, which calls the private
/// builders in a fixed order because later ones read fields the earlier ones set.
/// </summary>
public static class MainMenuScene
{
    // Market order of the weapons (MarketView pairs it with GameData by index):
    // name, category, level to unlock, buy type, soft cost, hard cost, ammo cost, ammo per buy, ammo max, force, damage, accuracy, distance
    static readonly object[][] weapons =
    {
        new object[] { "pistol",   WeaponObject.weaponCategory.secondary, 0, "soft", 0,     0,  100, 36, 360, 20, 25, 60, 30 },
        new object[] { "silencer", WeaponObject.weaponCategory.secondary, 2, "soft", 3000,  0,  120, 36, 360, 25, 30, 70, 35 },
        new object[] { "uzi",      WeaponObject.weaponCategory.main,      1, "soft", 2500,  0,  150, 60, 600, 30, 20, 45, 35 },
        new object[] { "tes9",     WeaponObject.weaponCategory.secondary, 4, "soft", 6000,  0,  150, 36, 360, 35, 40, 75, 40 },
        new object[] { "m16",      WeaponObject.weaponCategory.main,      3, "soft", 9000,  0,  200, 60, 600, 45, 40, 70, 60 },
        new object[] { "ak47",     WeaponObject.weaponCategory.main,      5, "soft", 14000, 0,  220, 60, 600, 55, 50, 60, 60 },
        new object[] { "rifle",    WeaponObject.weaponCategory.main,      7, "hard", 0,     40, 300, 20, 200, 80, 90, 95, 100 },
        new object[] { "shotgun",  WeaponObject.weaponCategory.main,      6, "soft", 18000, 0,  250, 24, 240, 90, 80, 30, 15 },
        new object[] { "rocket",   WeaponObject.weaponCategory.special,   8, "hard", 0,     60, 400, 6,  60,  100, 100, 50, 80 },
    };

    /// <summary>
    /// Order matters here: the market and the windows are made before the sub-builders that wire
    /// into them, BuildMarket runs before BuildBriefing (which groups its weapons), and the filler
    /// runs before the last three lines, which hide objects it may create.
    /// </summary>
    public static void Build()
    {
        // Unity's UI gets its pointer and click events through an EventSystem, so without this
        // object none of the buttons below would react.
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("PromoSDK", typeof(PromoSDK));
        // The tag lets Camera.main find this camera.
        new GameObject("MainCamera", typeof(Camera)).tag = "MainCamera";

        // The canvas carries the view and the menu's managers side by side, so the view's sound
        // source on the next lines is the canvas's own AudioSource.
        GameObject canvas = UI((Component)null, "MainMenuCanvas", typeof(Canvas), typeof(CanvasScaler), typeof(MainMenuView),
            typeof(InAppManager), typeof(RealtimeTimer), typeof(MainMenuSounds), typeof(AudioSource));
        var view = canvas.GetComponent<MainMenuView>();
        view.soundSource = canvas.GetComponent<AudioSource>();

        // The main screen: level, XP, energy and money on top, the carousel of the menu's buttons.
        view.topBar = UI(canvas, "TopBar");
        view.backButton = Button(view.topBar, "BackButton", view.backButtonPressed).gameObject;
        // The XP bar spans 0 to 1, a fraction of the level.
        view.xpSlider = Slider(canvas, "XPBar", 0, 1, false);
        view.xpLevelLabel = Text(view.xpSlider.gameObject, "Level");
        view.debugXPLabel = Text(view.xpSlider.gameObject, "XP");
        // The energy bar spans 0 to 5.
        view.energySlider = Slider(canvas, "EnergyBar", 0, 5, true);
        view.sliderValueLabel = Text(view.energySlider.gameObject, "Energy");
        Button(view.energySlider.gameObject, "EnergyButton", view.energyButtonPressed);
        GameObject money = UI(canvas, "Money");
        // Both money buttons share one handler and differ only in the currency string they pass.
        Button(money, "SoftButton", () => view.currencyButtonPressed("soft"));
        Button(money, "HardButton", () => view.currencyButtonPressed("hard"));
        // The market is made this early because the money labels just below belong to its
        // MarketView; it is stored as the market screen further down.
        GameObject market = Inactive(UI(canvas, "Market", typeof(MarketView), typeof(WeaponUnlockables)));
        view.marketView = market.GetComponent<MarketView>();
        view.marketView.softMoneyLabel = Text(money, "SoftMoney");
        view.marketView.hardMoneyLabel = Text(money, "HardMoney");
        view.marketButton = Button(canvas, "MarketButton", view.marketButtonPressed);
        // The market button's "new weapon" badge starts hidden.
        view.marketButtonNewWeaponLabel = Inactive(UI(view.marketButton.gameObject, "NewWeapon"));
        view.lootBoxOpenButton = Button(canvas, "LootBoxButton", view.openLootBoxPressed);
        view.lootBoxesSprite = view.lootBoxOpenButton.GetComponent<Image>();
        view.lootBoxesCountLabel = Text(view.lootBoxOpenButton.gameObject, "Count");
        view.newLootBoxesSprite = UI(view.lootBoxOpenButton.gameObject, "New");
        // The carousel's pages reuse handlers already set on the view, so it is built after them.
        BuildCarousel(canvas, view);

        // The screens, hidden until asked for.
        view.marketScreen = market;
        // The briefing, level selection and loot box screens get their controller component at
        // creation, and the view keeps both the screen object and its controller.
        GameObject briefing = Inactive(UI(canvas, "Briefing", typeof(BriefingManager)));
        view.briefingScreen = briefing;
        view.briefingView = briefing.GetComponent<BriefingManager>();
        GameObject levels = Inactive(UI(canvas, "LevelSelection", typeof(LevelSelectionView)));
        view.levelSelectionScreen = levels;
        view.levelSelectionView = levels.GetComponent<LevelSelectionView>();
        view.settingsScreen = Inactive(UI(canvas, "Settings"));
        view.moreScreen = Inactive(UI(canvas, "More"));
        view.freeScreen = Inactive(UI(canvas, "Free"));
        view.currencyScreen = Inactive(UI(canvas, "Currency"));
        view.energyPanel = Inactive(UI(canvas, "EnergyPanel"));
        // The energy panel holds its buy button, which also gets a MaterialButton.
        view.energyBuyButton = Button(view.energyPanel, "EnergyBuyButton", view.energyBuyPressed).gameObject;
        view.energyBuyButton.AddComponent<MaterialButton>();
        GameObject lootBoxes = Inactive(UI(canvas, "LootBox", typeof(LootBoxController)));
        view.lootBoxScreen = lootBoxes;
        view.lootBoxController = lootBoxes.GetComponent<LootBoxController>();
        view.loading = UI(canvas, "Loading");
        view.loadingView = UI(canvas, "LoadingScreen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        view.backgroundBlur = Inactive(UI(canvas, "BackgroundBlur", typeof(Image)));
        view.tutorial = UI(canvas, "Tutorial", typeof(MenuTutorialView)).GetComponent<MenuTutorialView>();
        // Every modal window is made on the canvas and then handed to the view, the market or the
        // briefing manager that opens it; the briefing's three windows must exist before
        // BuildBriefing reads their modal panels.
        view.energyModalWindow = Window<EnergyErrorWindow>(canvas, "EnergyWindow");
        view.inAppConnectionFailedWindow = Window<InAppConnectionFailedWindow>(canvas, "ConnectionWindow");
        view.inAppAdRemovedWindow = Window<InAppAdRemoved>(canvas, "AdRemovedWindow");
        view.marketView.weaponTrialModelWindow = Window<WeaponTrialModalWindow>(canvas, "TrialWindow");
        Window<MainMenuModalWindow>(canvas, "PurchaseWindow");
        view.briefingView.gangBuyModalWindow = Window<BuyGangModalWindow>(canvas, "BuyGangWindow");
        view.briefingView.grenadesBuyModalWindow = Window<BuyGrenadesModalWindow>(canvas, "BuyGrenadesWindow");
        view.briefingView.ammoModalWindow = Window<BuyAmmoModalWindow>(canvas, "BuyAmmoWindow");

        // Each sub-builder takes the screens made above and fills in their content and handlers.
        BuildSettings(view);
        BuildCurrency(view);
        BuildMarket(view, market);
        BuildBriefing(view, briefing);
        BuildLevels(view, levels);
        BuildLootBoxes(view, lootBoxes);

        // The filler makes the remaining objects the scripts look up by field, so the lines after
        // it can reach objects such as the loading screen's parts, which nothing in this file
        // sets.
        Filler.Fill(canvas);
        // Each direct child of the tutorial, such as its panels and lock, starts hidden.
        foreach (Transform step in view.tutorial.transform) step.gameObject.SetActive(false);
        view.loadingView.loadingScreen.SetActive(false);
        view.loadingView.progressBar.gameObject.SetActive(false);
    }

    /// <summary>A text whose LocLabel shows the key's text in the current language.</summary>
    static void Label(GameObject parent, string name, string key)
    {
        // LocLabel gets both the key and the Text it writes into; the text itself comes from the
        // key at run time.
        Text text = Text(parent, name);
        LocLabel label = text.gameObject.AddComponent<LocLabel>();
        label.key = key;
        label.textComponent = text;
    }

    /// <summary>The main screen's pages: play, market, settings, more, free; the current one's button alone is tappable.</summary>
    static void BuildCarousel(GameObject canvas, MainMenuView view)
    {
        // SnapScroll hands back the content object; its parent carries the scroll, the
        // HorizontalScrollSnap and the controller added here.
        GameObject content = SnapScroll(canvas, typeof(MainMenuScrollViewController));
        GameObject scroll = content.transform.parent.gameObject;
        view.scrollView = scroll;
        var snap = scroll.GetComponent<HorizontalScrollSnap>();
        // Page name and handler pairs, in page order; the cast on the first entry fixes the
        // tuple's delegate type for the rest.
        var pages = new[]
        {
            ("Play", (UnityEngine.Events.UnityAction)view.playButtonPressed),
            ("MarketPage", view.marketButtonPressed),
            ("SettingsPage", view.settingsButtonPressed),
            ("MorePage", view.moreButtonPressed),
            ("FreePage", view.freeModeButtonPressed),
        };
        var controller = scroll.GetComponent<MainMenuScrollViewController>();
        // Each page gets a holder named "<name>Screen" with a button named after the page inside
        // it; ToArray runs the lazy Select once, so the buttons are made exactly once.
        controller.buttons = pages.Select(p => Button(UI(content, p.Item1 + "Screen"), p.Item1, p.Item2).gameObject).ToArray();
        // The localisation key comes from the button's name, e.g. "MarketPage" gives "market" and
        // "Play" gives "play".
        foreach (GameObject page in controller.buttons) Label(page, "Label", page.name.Replace("Page", "").ToLowerInvariant());
        // Pages scale from 0.8 to full size as they reach the centre, moving at speed 10.
        controller.minScale = 0.8f;
        controller.maxScale = 1f;
        controller.transitionSpeed = 10f;
        snap.Pagination = UI(scroll, "Pagination");
        // One pagination toggle per page, five in all.
        foreach (var p in pages) UI(snap.Pagination, p.Item1, typeof(Toggle));
        // Next and Prev buttons call the snap's own paging methods.
        snap.NextButton = Button(scroll, "NextButton", snap.NextScreen).gameObject;
        snap.PrevButton = Button(scroll, "PrevButton", snap.PreviousScreen).gameObject;
    }

    static void BuildSettings(MainMenuView view)
    {
        GameObject s = view.settingsScreen;
        // Volume and sensitivity span 0 to 1; sound and music use 0 to 1 sliders as switches.
        view.volumeSlider = Slider(s, "Volume", 0, 1, false);
        view.volumeSlider.onValueChanged.AddListener(view.volumeChanged);
        view.soundToggle = Slider(s, "Sound", 0, 1, true);
        view.soundToggle.onValueChanged.AddListener(view.toggleSoundState);
        view.musicToggle = Slider(s, "Music", 0, 1, true);
        view.musicToggle.onValueChanged.AddListener(view.toggleMusicState);
        // Quality, resolution and difficulty each span 0 to 2, three steps.
        view.qualitySlider = Slider(s, "Quality", 0, 2, true);
        view.qualitySlider.onValueChanged.AddListener(view.setQualityLevel);
        view.qualityLevelLabel = Text(view.qualitySlider.gameObject, "Label");
        view.resolutionSlider = Slider(s, "Resolution", 0, 2, true);
        view.resolutionSlider.onValueChanged.AddListener(view.changeResolutionPressed);
        // A switch: a tap flips the shadows, the slider shows them (0 on, 1 off).
        view.shadowsToggle = Slider(s, "Shadows", 0, 1, true);
        // The shadows slider has no value listener; a Button added to it (Ensure adds one if none
        // is there) calls the handler on each tap.
        Ensure<Button>(view.shadowsToggle.gameObject).onClick.AddListener(view.setShadowsPressed);
        view.difficultySlider = Slider(s, "Difficulty", 0, 2, true);
        view.difficultySlider.onValueChanged.AddListener(view.setDifficultyPressed);
        view.difficultyLabel = Text(view.difficultySlider.gameObject, "Label");
        view.sensitivitySlider = Slider(s, "Sensitivity", 0, 1, false);
        view.sensitivitySlider.onValueChanged.AddListener(view.setSensitivityPressed);
        view.languageToggleGroup = UI(s, "Language", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        view.russianToggle = UI(view.languageToggleGroup, "RU", typeof(Toggle)).GetComponent<Toggle>();
        view.englishToggle = UI(view.languageToggleGroup, "EN", typeof(Toggle)).GetComponent<Toggle>();
        // Putting both toggles in one group lets only one language be on at a time.
        view.russianToggle.group = view.englishToggle.group = view.languageToggleGroup;
        // Switching language fires the old toggle with false and the new one with true; the check
        // makes only the true call change the language.
        view.russianToggle.onValueChanged.AddListener(on => { if (on) view.languageChanged("RU"); });
        view.englishToggle.onValueChanged.AddListener(on => { if (on) view.languageChanged("EN"); });
        view.autoAimToggle = UI(s, "AutoAim", typeof(Toggle)).GetComponent<Toggle>();
        // The auto-aim handler takes no value, so the toggle's new state is dropped here.
        view.autoAimToggle.onValueChanged.AddListener(_ => view.autoAimPressed());
        view.resetToDefaultsButton = Button(s, "RestoreDefaults", view.restoreDefaultSettingsPressed).gameObject;
        view.adRemoveButton = Button(s, "RemoveAds", view.adRemovePressed).gameObject.AddComponent<MaterialButton>();
        view.dropdown = UI(s, "LanguageDropdown", typeof(Dropdown), typeof(LanguageDropdownListener)).GetComponent<Dropdown>();
        // The option order fixes the indices: Russian is option 0 and English is option 1.
        view.dropdown.options.Add(new Dropdown.OptionData("Русский"));
        view.dropdown.options.Add(new Dropdown.OptionData("English"));
        var dropdownListener = view.dropdown.GetComponent<LanguageDropdownListener>();
        dropdownListener.dropdown = view.dropdown;
        dropdownListener.label = Text(view.dropdown.gameObject, "Label");
        Label(s, "Title", "settings");
    }

    static void BuildCurrency(MainMenuView view)
    {
        GameObject c = view.currencyScreen;
        view.currencyScreenContent = (RectTransform)UI(c, "Content").transform;
        // Four currency packs, each a buy button holding its amount and price texts.
        Text[] received = new Text[4], costs = new Text[4];
        Image[] images = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            // The copy gives each lambda its own index; the for loop's i is one variable for all
            // passes, so without it every button would pass 4.
            int pack = i;
            GameObject buy = Button(view.currencyScreenContent.gameObject, "Buy" + i, () => view.currencyBuyPressed(pack)).gameObject;
            images[i] = buy.GetComponent<Image>();
            received[i] = Text(buy, "Amount");
            costs[i] = Text(buy, "Price");
        }
        // The four arrays are spread over the view's numbered fields.
        view.currencyImage1 = images[0]; view.currencyImage2 = images[1]; view.currencyImage3 = images[2]; view.currencyImage4 = images[3];
        view.currencyRecieveLabel1 = received[0]; view.currencyRecieveLabel2 = received[1]; view.currencyRecieveLabel3 = received[2]; view.currencyRecieveLabel4 = received[3];
        // Only pack 0's price goes to currencyCostLabel1; the in-app labels take packs 3, 2 and 1
        // in that order, so inappBuyLabel1 is the Buy3 button's price.
        view.currencyCostLabel1 = costs[0]; view.inappBuyLabel1 = costs[3]; view.inappBuyLabel2 = costs[2]; view.inappBuyLabel3 = costs[1];
        Button(c, "EnergyVideo", view.rewardEnergy);
        view.currencyTypeIcons = new[] { UI(c, "TypeIcon1", typeof(Image)).GetComponent<Image>(), UI(c, "TypeIcon2", typeof(Image)).GetComponent<Image>() };
    }

    static void BuildMarket(MainMenuView view, GameObject market)
    {
        var marketView = market.GetComponent<MarketView>();
        marketView.weaponWheelScreen = UI(market, "WeaponWheel");
        GameObject list = UI(marketView.weaponWheelScreen, "Weapons");
        // weaponObjects[i] matches row i of the table, which MarketView pairs with GameData by
        // index, so reordering rows changes which data each weapon gets.
        marketView.weaponObjects = new WeaponObject[weapons.Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            object[] w = weapons[i];
            // The row's name names the object and is also its weaponName, e.g. "rocket".
            WeaponObject weapon = UI(list, (string)w[0], typeof(Image), typeof(WeaponObject), typeof(MarketWeapon)).GetComponent<WeaponObject>();
            weapon.weaponName = (string)w[0];
            // The display name is the name upper-cased, e.g. "ak47" becomes "AK47".
            weapon.weaponDisplayName = ((string)w[0]).ToUpperInvariant();
            weapon.category = (WeaponObject.weaponCategory)w[1];
            weapon.levelToUnlock = (int)w[2];
            weapon.weaponBuyTypeString = (string)w[3];
            weapon.weaponCostSoft = (int)w[4];
            weapon.weaponCostHard = (int)w[5];
            weapon.ammoCostAmount = (int)w[6];
            weapon.ammoIncreaseAmount = (int)w[7];
            weapon.ammoMaxAmount = (int)w[8];
            weapon.force = (int)w[9];
            weapon.damage = (int)w[10];
            weapon.accuracy = (int)w[11];
            weapon.distance = (int)w[12];
            // A weapon starts with one buy's worth of cartridges, e.g. 36 for the pistol or 6 for
            // the rocket.
            weapon.ammoCartriges = weapon.ammoIncreaseAmount;
            // A tap on a weapon of the wheel selects it and opens its details.
            Button select = Ensure<Button>(weapon.gameObject);
            // UnityEvent calls listeners in the order they were added, so the weapon is selected
            // before the details open and the details show it.
            select.onClick.AddListener(() => marketView.weaponSelected(weapon));
            select.onClick.AddListener(marketView.showDetailsButtonPressed);
            weapon.newWeaponLabel = Inactive(UI(weapon.gameObject, "New"));
            // weapon is declared inside the loop body, so each buy lambda captures its own weapon.
            weapon.buyButton = Button(weapon.gameObject, "BuyButton", () => marketView.buyButtonClicked(weapon));
            weapon.buyCost = Text(weapon.buyButton.gameObject, "Cost");
            weapon.buyType = UI(weapon.buyButton.gameObject, "Currency", typeof(Image)).GetComponent<Image>();
            marketView.weaponObjects[i] = weapon;
        }
        // Groups the weapon objects by category in table order: secondary holds pistol, silencer
        // and tes9; main holds uzi, m16, ak47, rifle and shotgun; special holds the rocket alone.
        GameObject[] Of(WeaponObject.weaponCategory c) => marketView.weaponObjects.Where(w => w.category == c).Select(w => w.gameObject).ToArray();
        marketView.secondaryWeaponObjects = Of(WeaponObject.weaponCategory.secondary);
        marketView.mainWeaponObjects = Of(WeaponObject.weaponCategory.main);
        marketView.specialWeaponObjects = Of(WeaponObject.weaponCategory.special);
        marketView.scrollRect = UI(marketView.weaponWheelScreen, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();

        marketView.marketScreen = UI(market, "Categories");
        // The category buttons open the wheel with the category's string, which matches the
        // weaponCategory names.
        GameObject secondary = Button(marketView.marketScreen, "Secondary", () => view.weaponWheelScreenPressed("secondary")).gameObject;
        GameObject main = Button(marketView.marketScreen, "Main", () => view.weaponWheelScreenPressed("main")).gameObject;
        GameObject special = Button(marketView.marketScreen, "Special", () => view.weaponWheelScreenPressed("special")).gameObject;
        // Each category button carries its "Available" text and a hidden "New" badge.
        marketView.secondaryAvailableLabel = Text(secondary, "Available");
        marketView.mainAvailableLabel = Text(main, "Available");
        marketView.specialAvailableLabel = Text(special, "Available");
        view.newWeaponLabelSecondary = Inactive(UI(secondary, "New"));
        view.newWeaponLabelMain = Inactive(UI(main, "New"));
        view.newWeaponLabelSpecial = Inactive(UI(special, "New"));
        marketView.marketScreenButton = Button(market, "WeaponsTab", view.marketWeaponsPressed).gameObject;
        marketView.characterScreenButton = Button(market, "CharacterTab", view.characterPressed).gameObject;
        marketView.detailsButton = Button(marketView.weaponWheelScreen, "DetailsButton", marketView.showDetailsButtonPressed).gameObject;
        marketView.detailsScreen = Inactive(UI(market, "Details"));
        // The soft and hard buy buttons start hidden.
        marketView.buySoftButton = Inactive(Button(marketView.detailsScreen, "BuySoft", marketView.buyButtonSoftClicked).gameObject);
        marketView.buyHardButton = Inactive(Button(marketView.detailsScreen, "BuyHard", marketView.buyButtonHardClicked).gameObject);
        marketView.ammoButton = Button(marketView.detailsScreen, "BuyAmmo", marketView.buyAmmoClicked).gameObject;
        marketView.tryButton = Button(marketView.detailsScreen, "Try", marketView.testModePressed).gameObject;
        marketView.boughtButton = UI(marketView.detailsScreen, "Bought");
        marketView.weaponBuyButtonSoft = UI(marketView.detailsScreen, "SoftPrice");
        marketView.weaponBuyButtonHard = UI(marketView.detailsScreen, "HardPrice");
        marketView.anavailableLabel = UI(marketView.detailsScreen, "Unavailable");
        marketView.characterScreen = Inactive(UI(market, "Character"));
        marketView.weaponTrialTimer = Inactive(UI(marketView.detailsScreen, "TrialTimer"));
        view.weaponDemoTimerLabel = Text(marketView.weaponTrialTimer, "Seconds");
        // The stat bars span 0 to 100, the range of the table's force, damage, accuracy and
        // distance values, e.g. the rocket's 100 damage fills its bar.
        marketView.forceSlider = Slider(marketView.detailsScreen, "Force", 0, 100, true);
        marketView.damageSlider = Slider(marketView.detailsScreen, "Damage", 0, 100, true);
        marketView.accuracySlider = Slider(marketView.detailsScreen, "Accuracy", 0, 100, true);
        marketView.distanceSlider = Slider(marketView.detailsScreen, "Distance", 0, 100, true);
        marketView.forceLabel = Text(marketView.forceSlider.gameObject, "Label");
        marketView.damageLabel = Text(marketView.damageSlider.gameObject, "Label");
        marketView.accuracyLabel = Text(marketView.accuracySlider.gameObject, "Label");
        marketView.distanceLabel = Text(marketView.distanceSlider.gameObject, "Label");
        marketView.weaponName = Text(marketView.detailsScreen, "Name");
        marketView.ammoLabel = Text(marketView.detailsScreen, "Ammo");
        marketView.ammoCartridgesLabel = Text(marketView.detailsScreen, "Cartridges");
        marketView.detailAmmoCostLabel = Text(marketView.ammoButton, "Cost");
        marketView.buySoftCostLabel = Text(marketView.weaponBuyButtonSoft, "Cost");
        marketView.buyHardCostLabel = Text(marketView.weaponBuyButtonHard, "Cost");
        // Prices show red when the player cannot pay and white when they can.
        marketView.notEnoughMoneyColor = Color.red;
        marketView.enoughMoneyColor = Color.white;
    }

    static void BuildBriefing(MainMenuView view, GameObject briefing)
    {
        var manager = briefing.GetComponent<BriefingManager>();
        MarketView market = view.marketView;
        // The same grouping as in BuildMarket but keeping the WeaponObjects; it needs
        // market.weaponObjects to be filled already.
        WeaponObject[] Of(WeaponObject.weaponCategory c) => market.weaponObjects.Where(w => w.category == c).ToArray();
        manager.market = market;
        manager.secondaryWeaponArray = Of(WeaponObject.weaponCategory.secondary);
        manager.mainWeaponArray = Of(WeaponObject.weaponCategory.main);
        manager.specialWeaponArray = Of(WeaponObject.weaponCategory.special);
        // Each slot: its weapon's picture (a tap shows its ammo window, or the market for a weapon
        // not bought), prev/next, the lock over a weapon not bought, ammo and more ammo for money or an ad.
        foreach (string slot in new[] { "secondary", "main", "special" })
        {
            // The slot's own Image is the weapon's picture.
            GameObject s = UI(briefing, slot + "Slot", typeof(Image));
            // Chooses the slot's handler; the cast gives the conditional expression a delegate
            // type.
            Action<string> pressed = slot == "secondary" ? manager.secondaryWeaponSlotPressed : slot == "main" ? (Action<string>)manager.mainWeaponSlotPressed : manager.specialWeaponSlotPressed;
            // pressed and slot are fresh on each pass, so each slot's buttons call their own
            // handler with "prev" or "next".
            Button prev = Button(s, "Prev", () => pressed("prev"));
            Button next = Button(s, "Next", () => pressed("next"));
            Button(s, "Details", () => manager.showWeaponDetails(slot));
            // MoreAmmo calls the same handler as Details.
            Button more = Button(s, "MoreAmmo", () => manager.showWeaponDetails(slot));
            GameObject locked = UI(s, "Lock");
            GameObject ammoWindow = UI(s, "AmmoWindow");
            Text ammo = Text(ammoWindow, "Ammo");
            Button(ammoWindow, "AmmoVideo", () => manager.purchaseAmmoAds(slot));
            Image picture = s.GetComponent<Image>();
            // Only the secondary slot's prev, next and more-ammo buttons are also handed to the
            // tutorial.
            if (slot == "secondary")
            {
                (manager.secondaryWaeaponSlot, manager.getMoreSecondaryWeaponAmmo, manager.secondaryWeaponLock, manager.secondaryWeaponAmmoWindow, manager.secondaryWeaponAmmo) = (picture, more, locked, ammoWindow, ammo);
                (view.tutorial.pistolButtonPrev, view.tutorial.pistolButtonNext, view.tutorial.pistolGetMore) = (prev, next, more);
            }
            else if (slot == "main")
                (manager.mainWaeaponSlot, manager.getMoreMainWeaponAmmo, manager.mainWeaponLock, manager.mainWeaponAmmoWindow, manager.mainWeaponAmmo) = (picture, more, locked, ammoWindow, ammo);
            else
                (manager.specialWaeaponSlot, manager.getMoreSpecialWeaponAmmo, manager.specialWeaponLock, manager.specialWeaponAmmoWindow, manager.specialWeaponAmmo) = (picture, more, locked, ammoWindow, ammo);
        }
        manager.playButton = Button(briefing, "PlayButton", view.startGame).gameObject;
        manager.playButton.AddComponent<MaterialButton>();
        // The briefing's stock rules: up to 6 gang members, 1 each at 1000 soft or 2 hard, and up
        // to 15 grenades in steps of 3 at 1500 soft.
        manager.gangAmountMax = 6;
        manager.grenadeAmountMax = 15;
        manager.gangIncreaseAmount = 1;
        manager.gangCostSoft = 1000;
        manager.gangCostHard = 2;
        manager.grenadeIncreaseAmount = 3;
        manager.grenadeCostSoft = 1500;
        manager.gangBuyAmount = 1;
        manager.grenadesBuyAmount = 1;
        manager.weaponAvailableColor = new Color32(255, 255, 255, 255);
        // A weapon not available is tinted mid grey (128 of 255).
        manager.weaponUnavailiableColor = new Color32(128, 128, 128, 255);
        manager.getMoreGang = Button(briefing, "GetMoreGang", manager.buyGangPressed);
        manager.getMoreGrenades = Button(briefing, "GetMoreGrenades", manager.buyGrenadePressed);
        manager.gangMinus = Button(briefing, "GangMinus", () => manager.gangAmountChanged("minus"));
        manager.gangPlus = Button(briefing, "GangPlus", () => manager.gangAmountChanged("plus"));
        manager.grenadeMinus = Button(briefing, "GrenadeMinus", () => manager.grenadeAmountChanged("minus"));
        manager.grenadePlus = Button(briefing, "GrenadePlus", () => manager.grenadeAmountChanged("plus"));
        Button(briefing, "GangVideo", manager.purchaseGang);
        Button(briefing, "GrenadesVideo", manager.purchaseGrenades);
        // These texts sit inside the modal windows made in Build, whose modal panels must already
        // exist.
        manager.gangBuyAmountLabel = Text(manager.gangBuyModalWindow.modalPanelObject, "Amount");
        manager.grenadeBuyAmountLabel = Text(manager.grenadesBuyModalWindow.modalPanelObject, "Amount");
        manager.ammoAmountModalWindow = Text(manager.ammoModalWindow.modalPanelObject, "Amount");
        manager.ammoCostModalWindow = Text(manager.ammoModalWindow.modalPanelObject, "Cost");
        // The briefing's mission and objective texts are held by the level selection view, which
        // fills both its own panel and these.
        view.levelSelectionView.briefingMissionLabel = Text(briefing, "Mission");
        view.levelSelectionView.briefingObjective1 = Text(briefing, "Objective1");
        view.levelSelectionView.briefingObjective2 = Text(briefing, "Objective2");
        view.levelSelectionView.briefingObjective3 = Text(briefing, "Objective3");

        // The menu tutorial's steps lie over the map and the briefing; a tap on a step's panel moves it on.
        MenuTutorialView tutorial = view.tutorial;
        tutorial.playButton = manager.playButton;
        (tutorial.gangButtonPrev, tutorial.gangButtonNext, tutorial.gangMore) = (manager.gangMinus, manager.gangPlus, manager.getMoreGang);
        // The level selection and briefing panels move the tutorial on; the ammo and gang steps
        // have their own handlers.
        tutorial.levelSelectionTutorialPanel = Button(tutorial.gameObject, "LevelSelectionPanel", tutorial.tutorialClicked).gameObject;
        tutorial.briefingTutorialPanel = Button(tutorial.gameObject, "BriefingPanel", tutorial.tutorialClicked).gameObject;
        tutorial.tutorialAmmo = Button(tutorial.gameObject, "Ammo", tutorial.tutorialClickedAmmo).gameObject;
        tutorial.tutorialGang = Button(tutorial.gameObject, "Gang", tutorial.tutorialClickedGang).gameObject;
        tutorial.lockSprite = UI(tutorial.gameObject, "Lock", typeof(Animator));
    }

    static void BuildLevels(MainMenuView view, GameObject screen)
    {
        var selection = screen.GetComponent<LevelSelectionView>();
        // The map's picture: 4 x 2 regions over the whole screen, each in its level's colour, so a
        // tap at (320 c + 100, 360 r + 100) picks level 4 r + c + 1.
        GameObject map = UI(screen, "Map", typeof(Image), typeof(RegionSelector));
        var regions = map.GetComponent<RegionSelector>();
        // One pixel per region: level i lies at column i % 4, row i / 4, e.g. i = 5 is pixel (1,
        // 1).
        var picture = new Texture2D(4, 2) { name = "map" };
        regions.levels = new LevelObject[8];
        for (int i = 0; i < 8; i++)
        {
            LevelObject level = UI(map, "Level" + (i + 1), typeof(Image), typeof(LevelObject)).GetComponent<LevelObject>();
            // levelIndex is i + 2, so the first region holds index 2.
            level.levelIndex = i + 2;
            // Each region's red value is 30 (i + 1), from 30 to 240, so the eight colours differ
            // and fit in a byte; e.g. i = 5 gives red 180.
            level.levelColor = new Color32((byte)(30 * (i + 1)), 0, 0, 255);
            level.levelSelectedObject = Inactive(UI(level.gameObject, "Selected"));
            picture.SetPixel(i % 4, i / 4, level.levelColor);
            regions.levels[i] = level;
        }
        // The sprite covers the whole 4 x 2 texture with a centred pivot at 100 pixels per unit.
        map.GetComponent<Image>().sprite = Sprite.Create(picture, new Rect(0, 0, 4, 2), new Vector2(0.5f, 0.5f), 100f);
        // The tutorial points at the first two regions.
        view.tutorial.level1 = regions.levels[0];
        view.tutorial.level2 = regions.levels[1];
        selection.rightPanel = UI(screen, "RightPanel");
        selection.briefingButton = Button(selection.rightPanel, "BriefingButton", view.briefingButtonPressed);
        // The briefing button opens the briefing first and then moves the tutorial on, in that
        // order; it starts hidden.
        selection.briefingButton.onClick.AddListener(view.tutorial.tutorialClicked);
        Inactive(selection.briefingButton.gameObject);
        selection.missionLabel = Text(selection.rightPanel, "Mission");
        selection.missionObjective1 = Text(selection.rightPanel, "Objective1");
        selection.missionObjective2 = Text(selection.rightPanel, "Objective2");
        selection.missionObjective3 = Text(selection.rightPanel, "Objective3");
        // Makes the icons Objective1Icon to Objective3Icon in order.
        selection.objectivesImages = Enumerable.Range(1, 3).Select(i => UI(selection.rightPanel, "Objective" + i + "Icon", typeof(Image)).GetComponent<Image>()).ToList();
        selection.softMoneyAmount = Text(screen, "SoftMoney");
        selection.hardMoneyAmount = Text(screen, "HardMoney");
    }

    static void BuildLootBoxes(MainMenuView view, GameObject screen)
    {
        var controller = screen.GetComponent<LootBoxController>();
        controller.lootBoxRoot = UI(screen, "Boxes");
        // Three loot boxes, each with an image, a button, an animator and a LootBoxItem.
        for (int i = 0; i < 3; i++)
            UI(controller.lootBoxRoot, "Box" + (i + 1), typeof(Image), typeof(Button), typeof(Animator), typeof(LootBoxItem));
        // The close button also gets an OnlyBackFunction component.
        controller.closeButton = Button(screen, "CloseButton", view.closeLootBoxPressed).gameObject;
        controller.closeButton.AddComponent<OnlyBackFunction>();
    }
}
