/*
 * Presenter contract for the main menu, sitting between the view and the game's data. Initialize
 * hands it the main view plus the market, briefing, tutorial, in-app, loot box and level selection
 * objects it drives. The other members handle view input such as button presses and settings
 * changes. They also take in-app purchase and reward results, energy and weapon demo timer stamps,
 * XP, loot box events and new-weapon notices, and they read and write GameData.
 */
using AppodealAds.Unity.Api;
using inAppManager;
using MainMenu;
using UnityEngine;

public interface IMainMenuPresenter {
    void Initialize(IMainMenuView view, MarketView marketView, BriefingManager briefingView, MenuTutorialView tutorialView, InAppManager manager, LootBoxController lootBoxController, LevelSelectionView levelSelectionView);
    void buttonClicked();
    void marketPressed(GameObject screen);
    void marketWeaponsPressed();
    void characterPressed();
    void showWeaponWheePressed();
    void marketFromBriefingPressed(WeaponObject weapon);
    void settingsPressed(GameObject screen);
    void playPressed(GameObject screen);
    void freeScreenPressed();
    void morePressed(GameObject screen);
    void weaponDetailsScreenPressed(GameObject screen);
    void briefingPressed(GameObject screen);
    void currencyScreenPressed(string type);
    void currencyBuyPressed(int amount);
    void backPressed();
    void startGame();
    void hideBannerAds();
    void showBannerAds();
    void returnToMainMenu();
    MainMenuState returnMenuState();
    void removeEnergy();
    void addEnergy(int value);
    /// <summary>
    /// Both timer stamps are doubles. Only the energy stamp has a getter here; the weapon demo
    /// stamp can only be saved.
    /// </summary>
    void saveEnergyTimerLastTimeChecked(double time);
    void saveWeaponDemoTimerLastTimeChecked(double time);
    double getEnergyTimerLastTimeChecked();
    void showLootBox();
    void hideLootBox();
    void showEnergyPanel();

    /// <summary>
    /// Debug entry points that add currency or reset GameData directly.
    /// </summary>
    void addSoftMoneyDebug();
    void addHardMoneyDebug();
    void resetGameDataDebug();

    void inAppConnectionError();
    /// <summary>
    /// Purchase callbacks pass the amount bought, while rewardSoft, rewardHard and rewardEnergy
    /// take no amount.
    /// </summary>
    void inAppBoughtHard(int value);
    void inAppBoughtSoft(int value);
    void rewardSoft();
    void rewardHard();
    void rewardEnergy();
    void buyCurrency(string type);

    void weaponBecameAvailable(WeaponObject weaponObject);
    void weaponViewed(WeaponObject weaponObject);

    void addXp(int value);

    void energyBuyPressed();

    void resetXp();

    void addLootBox();
    void removeLootBox();
    void collectLootBoxReward(LootBoxTypes.RewardType type);

    void restoreDefaultSettings();
    void adRemove();

        void adRemoved();

    //setting callbacks

    void languageChanged(string value);
    void levelSelected(int index);

    void volumeChanged(float value);
    void qualityChanged(int value);
    void resolutionChanged(int value);
    void shadowsChanged();
    void difficultyChanged(int value);
    void sensitivityChanged(float value);
    void soundStateChanged(int value);
    void musicStateChanged(int value);

    void autoAimPressed(bool value);

    GameData getGameData();

    void saveGameData(GameData data);

}
