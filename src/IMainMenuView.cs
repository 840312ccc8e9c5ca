/*
 * Contract for the main menu view that the presenter drives. Most members show or hide screens or
 * push ready-made values into the view, such as currency prices, energy, XP, loot box counts and
 * new-weapon badges. Settings are echoed back through show... members: language, volume, quality,
 * resolution, shadows, difficulty, sensitivity, sound and music. A few members run the other way:
 * languageChanged and volumeChanged are inputs beside their display twins showLanguageChanged and
 * showVolumeValue, and getMainMenuPresenter returns the view's presenter.
 */
using MainMenu;
using UnityEngine;

public interface IMainMenuView {
    void clickSound();
    void playSound(MainMenuView.SoundType type);
    void loadGame(int levelIndex, bool isAdsEnabled);
    void loadFreeMode();
    void showSettings();
    void showMarket();
    void marketFromBriefingPressed(WeaponObject weapon);
    void showMore();
    void showLevelSelection();
    void showBriefing();
    void showFree();
    /// <summary>
    /// The four price and amount pairs match by position: cost1 goes with recieve1, and so on up to
    /// cost4 and recieve4.
    /// </summary>
    void showCurrency(float cost1, float cost2, float cost3, float cost4, int recieve1, int recieve2, int recieve3, int recieve4);
    void hideCurrency();

    void hideFree();
    void hideLoading();
    void hideBackButton();
    void backToMenu(GameObject screen);
    void hideScrollViews();
    void hideAllScreens();
    void hideBannerAds();
    void showBannerAds();
    void checkAdButton(bool value);
    void adRemovedWindow();
    void inAppConnectionFailed();
    /// <summary>
    /// Unlike the presenter's versions with one argument, these take a universal time string as
    /// well as the numeric stamp.
    /// </summary>
    void saveEnergyTimerLastTimeChecked(double value, string universalTime);
    void saveWeaponDemoTimerLastTimeChecked(double value, string universalTime);

    /// <summary>
    /// New-weapon badges come in enable and disable pairs for each category: secondary, main and
    /// special.
    /// </summary>
    void secondaryCategoryNewWeaponEnable();
    void mainCategoryNewWeaponEnable();
    void specialCategoryNewWeaponEnable();

    void secondaryCategoryNewWeaponDisable();
    void mainCategoryNewWeaponDisable();
    void specialCategoryNewWeaponDisable();

    void resetWeaponsNewLabel(WeaponObject[] weapons);

    void weaponBecameAvailable(WeaponObject weaponObject);
    void weaponViewed(WeaponObject weaponObject);

    void setMarketButtonNewWeaponEnabled();
    void setMarketButtonNewWeaponDisabled();

    void addEnergy(int value);
    void showEnergyError();
    void updateEnergyBar(int value, int valueMax);
    void updateWeaponDemoTimer(int value, int valueMax);
    void updateCurrency();
    void levelSelected(int index);

    /// <summary>
    /// xpValue is a float given apart from the integer xpCur and xpReq counts and the level number.
    /// </summary>
    void updateXp(float xpValue, int levelValue, int xpCur, int xpReq);

    /// <summary>
    /// The flag says whether the panel's buy button is active.
    /// </summary>
    void showEnergyPanel(bool isBuyButtonActive);
    void hideEnergyPanel();
    void toggleMarketButton(bool value);

    void showLootBox();
    void hideLootBox();

    void addLootBox();
    void removeLootBox();

    void updateLootBoxesCount(int count);

    void collectLootBoxReward(LootBoxTypes.RewardType type);


//Наличие обработчика здесь потенциально костыль, в вашей ситуации
//я бы обработал это в отдельном методе у интерфейса View и презентера.

    void languageChanged(string value);

    void showLanguageChanged(string value);

    void volumeChanged(float value);

    void showVolumeValue(float value);

    void showQualityLevel(int value);

    void showShadowsCheckbox(bool value);

    void showDifficultyLevel(int value);

    void showSensitivityLevel(float value);

    void showSoundStateCheckBox(int value);

    void showMusicStateCheckbox(int value);

    void showResolutionLevel(int value);

    void updateAutoAimToggle(bool value);

    void toggleBloomEffect(bool value);

    void toggleContrastEffect(bool value);

    IMainMenuPresenter getMainMenuPresenter();
}
