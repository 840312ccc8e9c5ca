/*
 * Drives the main menu through the Player helpers and checks what it shows and what it saves. Most
 * tests boot into a fresh save folder, or plant values in that save with StartWith first. They
 * then send click, set, call, key, touch and frames commands by object path and compare labels,
 * control states and the save. Save() loads the file anew on every call, so the checks see only
 * what the menu actually wrote to disk. The XP and localization tests call GameData.XP and
 * Localization directly, without a boot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MainMenu;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Player;

/// <summary>The main menu: progress, settings, language, energy, currency shop, map, navigation, tutorial, carousel.</summary>
public class MenuTests
{
    /// <summary>Boots once for a new save, changes it as the game would have, and boots again.</summary>
    public static string StartWith(Action<GameData> change)
    {
        // The first boot creates a new save in a fresh folder. Saves.Change then edits that file,
        // and the second boot in the same folder makes the menu start from the edited save; the
        // folder is returned for later boots.
        string dataDir = Player.Start();
        Saves.Change(change);
        return Player.Start(dataDir: dataDir);
    }

    /// <summary>
    /// 125 debug XP lands in level 2, which runs from 50 to 200. So the bar reads "125 / 200" and
    /// is filled (125 − 50) / (200 − 50) = 75 / 150 = 0.5. The silencer is available at that level
    /// while the tes9 is not.
    /// </summary>
    [Fact]
    public void XpFromTheDebugButtonMovesTheBarAndUnlocksTheNewLevelsWeapons()
    {
        Player.Start();
        Player.Run("call MainMenuCanvas MainMenuView.addXpDebug 125");

        Assert.Equal("2", Player.Text("MainMenuCanvas/XPBar/Level"));
        Assert.Equal("125 / 200", Player.Text("MainMenuCanvas/XPBar/XP"));
        Assert.Equal(0.5f, On<Slider>("MainMenuCanvas/XPBar").value);
        Assert.True(On<WeaponObject>("MainMenuCanvas/Market/WeaponWheel/Weapons/silencer").isAvailable);
        Assert.False(On<WeaponObject>("MainMenuCanvas/Market/WeaponWheel/Weapons/tes9").isAvailable);
        // The save holds the total of 125, not the 75 earned inside the level.
        Assert.Equal(125, Save().xp.getCurrentXp());
    }

    [Fact]
    public void XpLevelsBeginAtEachThresholdAndThePercentRunsWithinTheLevel()
    {
        var xp = new GameData.XP();
        // Level 1 spans 0 to 50, so 49 is 49 / 50 = 0.98 of it, and 50 starts level 2 at 0. 6000
        // reports level 15 with a full bar.
        foreach (var (value, level, percent) in new[] { (49, 1, 0.98f), (50, 2, 0f), (6000, 15, 1f) })
        {
            xp.setXp(value);
            Assert.Equal(level, xp.getCurrentLevel());
            // Compared to three decimal places because the percent comes from a float division.
            Assert.Equal(percent, xp.getPercentInToLevel(), 3);
        }
        // addXp returns whether the added XP crossed into a new level: 40 + 10 reaches the
        // threshold of 50, while 50 + 149 = 199 stays below 200.
        Assert.True(new GameData.XP(40).addXp(10));
        Assert.False(new GameData.XP(50).addXp(149));
    }

    [Fact]
    public void SettingsAreSavedAndReadBackOnTheNextStart()
    {
        string dataDir = Player.Start();
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        // Each set writes a control's value as if the player moved it. Sound is never set, so it
        // is expected back at its default of 1.
        foreach (string setting in new[] { "Volume 0.5", "Music 0", "Quality 2", "Resolution 1", "Difficulty 2", "Sensitivity 0.9", "AutoAim false" })
            Player.Run("set MainMenuCanvas/Settings/" + setting);
        // The Shadows slider is toggled by a click, which leaves it at 1.
        Player.Run("click MainMenuCanvas/Settings/Shadows");
        Assert.Equal(1f, On<Slider>("MainMenuCanvas/Settings/Shadows").value);
        Player.Run("click MainMenuCanvas/TopBar/BackButton");

        // The values are read only after a new boot in the same folder, so they must come from the
        // save file and not from controls still in memory.
        Player.Start(dataDir: dataDir);
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        string[] sliders = { "Volume", "Sound", "Music", "Quality", "Resolution", "Shadows", "Difficulty", "Sensitivity" };
        Assert.Equal(new[] { 0.5f, 1f, 0f, 2f, 1f, 1f, 2f, 0.9f }, sliders.Select(s => On<Slider>("MainMenuCanvas/Settings/" + s).value));
        Assert.Equal("Сложная", Player.Text("MainMenuCanvas/Settings/Difficulty/Label"));
        Assert.False(On<Toggle>("MainMenuCanvas/Settings/AutoAim").isOn);
        Assert.False(Save().getShadowsValue());
    }

    [Fact]
    public void RestoringDefaultsResetsTheSettingsAndKeepsTheProgress()
    {
        // Money 777 and 60 XP are planted beside the changed settings, so the check can tell
        // settings apart from progress.
        StartWith(d => { d.setVolumeData(0.2f); d.setDifficultyLevel(2); d.setSensitivityLevel(0.1f); d.setSoftMoneyAmount(777); d.xp.setXp(60); });
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        Player.Run("click MainMenuCanvas/Settings/RestoreDefaults");

        Assert.Equal(1f, On<Slider>("MainMenuCanvas/Settings/Volume").value);
        Assert.Equal("Средняя", Player.Text("MainMenuCanvas/Settings/Difficulty/Label"));
        GameData save = Save();
        // The defaults are volume 1, difficulty 1 and sensitivity 0.4. They are already in the
        // save while the settings are still open.
        Assert.Equal((1f, 1, 0.4f), (save.getVolumeData(), save.getDifficultyLevel(), save.getSensitivityLevel()));
        // The reset leaves progress alone.
        Assert.Equal((777, 60), (save.getSoftMoneyAmount(), save.xp.getCurrentXp()));
    }

    [Fact]
    public void TheLanguageTogglesAndDropdownChangeEveryLabel()
    {
        Player.Start();
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        Player.Run("frames 1");
        // The RU toggle relabels both the settings title and the carousel's Play button and stores
        // "RU" in the save.
        Player.Run("click MainMenuCanvas/Settings/Language/RU");

        Assert.Equal("Настройки", Player.Text("MainMenuCanvas/Settings/Title"));
        Assert.Equal("Играть", Player.Text("MainMenuCanvas/ScrollView/Content/PlayScreen/Play/Label"));
        Assert.Equal("RU", Save().getLanguage());

        // Setting index 0 before index 1 makes the second set a real change of value, and a Unity
        // dropdown reacts only to a change. Index 1 gives English.
        Player.Run("set MainMenuCanvas/Settings/LanguageDropdown 0");
        Player.Run("set MainMenuCanvas/Settings/LanguageDropdown 1");
        Assert.Equal("Settings", Player.Text("MainMenuCanvas/Settings/Title"));
        Assert.Equal("EN", Save().getLanguage());
    }

    [Fact]
    public void LocalizationLooksKeysUpInBothFilesInTheAskedLanguageWhateverTheCase()
    {
        // Both inits run, the second with true, so keys from either file resolve. The language
        // code matches in any case, "ru" as well as "EN". A key that is not found yields text
        // ending in "No Text defined".
        Localization.init();
        Localization.init(true);
        Assert.Equal("Сила: ", Localization.value("FORCE", "ru"));
        Assert.Equal("Return to the map?", Localization.value("returnToMap", "EN"));
        Assert.EndsWith("No Text defined", Localization.value("Mission9_name", "EN"));
    }

    [Fact]
    public void OneEnergyIsBoughtForHardMoneyFromTheEnergyPanelUnlessFull()
    {
        // Energy starts one short of the cap of 5.
        StartWith(d => d.energy = 4);
        Player.Run("click MainMenuCanvas/EnergyBar/EnergyButton");
        // The new save holds 3 hard money and buying one energy leaves 0, so one energy costs 3.
        Player.Run("click MainMenuCanvas/EnergyPanel/EnergyBuyButton");

        Assert.Equal("5/5", Player.Text("MainMenuCanvas/EnergyBar/Energy"));
        Assert.Equal("0", Player.Text("MainMenuCanvas/Money/HardMoney"));
        // A purchase closes the panel.
        Assert.False(Shown("MainMenuCanvas/EnergyPanel"));
        Assert.Equal((5, 0), (Save().energy, Save().getHardMoneyAmount()));

        // Reopened at 5/5, the panel keeps its buy button disabled.
        Player.Run("click MainMenuCanvas/EnergyBar/EnergyButton");
        Assert.False(On<Button>("MainMenuCanvas/EnergyPanel/EnergyBuyButton").interactable);
    }

    [Fact]
    public void WithoutEnergyTheBriefingGivesWayToTheEnergyWindow()
    {
        // Level 2 is opened, the menu tutorial is marked done by Veteran, and energy is emptied.
        StartWith(d => { Saves.Veteran(d, 2); d.energy = 0; });
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("frames 30");
        // Map clicks address regions on a grid with four to a row, 320 pixels apart across and 360
        // down, starting at (100, 100), as in Player.StartMission. (420, 100) is column 1, row 0,
        // which is level 2.
        Player.Run("click MainMenuCanvas/LevelSelection/Map 420 100");
        Player.Run("click MainMenuCanvas/LevelSelection/RightPanel/BriefingButton");

        // The briefing stays hidden and the energy window takes its place; its first button closes
        // it again.
        Assert.False(Shown("MainMenuCanvas/Briefing"));
        Assert.Equal("Not enough energy", Player.Text("MainMenuCanvas/EnergyWindow/Panel/Question"));
        Player.Run("click MainMenuCanvas/EnergyWindow/Panel/Button1");
        Assert.False(Shown("MainMenuCanvas/EnergyWindow/Panel"));
    }

    [Fact]
    public void ThePacksAndTheAdRemovalGoThroughTheStoreWhichDeclinesUnlessATestLetsOneThrough()
    {
        Player.Start();
        Player.Run("click MainMenuCanvas/Money/SoftButton");
        // Buy1's price label shows StoreStandIn's Price.
        Assert.Equal(StoreStandIn.Price, Player.Text("MainMenuCanvas/Currency/Content/Buy1/Price"));
        // Without a prepared success the store declines: the connection window opens and soft
        // money stays at the new save's 1500.
        Player.Run("click MainMenuCanvas/Currency/Content/Buy1");
        Assert.True(Shown("MainMenuCanvas/ConnectionWindow/Panel"));
        Assert.Equal("1500", Player.Text("MainMenuCanvas/Money/SoftMoney"));

        // SucceedNextPurchaseForTest is called before each purchase meant to go through. The Buy1
        // pack then adds 100000, taking 1500 to 101500 on screen and in the save.
        StoreStandIn.SucceedNextPurchaseForTest();
        Player.Run("click MainMenuCanvas/Currency/Content/Buy1");
        Assert.Equal("101500", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.Equal(101500, Save().getSoftMoneyAmount());

        StoreStandIn.SucceedNextPurchaseForTest();
        // A successful ad removal shows its window, disables the settings' RemoveAds button and
        // stores adDisabled.
        Player.Run("call MainMenuCanvas MainMenuView.adRemovePressed");
        Assert.True(Shown("MainMenuCanvas/AdRemovedWindow/Panel"));
        Assert.False(On<Button>("MainMenuCanvas/Settings/RemoveAds").interactable);
        Assert.True(Save().adDisabled);
    }

    [Fact]
    public void EachRewardedVideoPaysOnce()
    {
        // Energy starts at 3, so the energy video's single point shows as 4/5.
        StartWith(d => d.energy = 3);
        Player.Run("click MainMenuCanvas/Money/SoftButton");
        // Soft Buy0, the energy video and hard Buy0 are each used once. Escape and two frames
        // close the soft shop before the hard one opens.
        Player.Run("click MainMenuCanvas/Currency/Content/Buy0");
        Player.Run("click MainMenuCanvas/Currency/EnergyVideo");
        Player.Run("key Escape");
        Player.Run("frames 2");
        Player.Run("click MainMenuCanvas/Money/HardButton");
        Player.Run("click MainMenuCanvas/Currency/Content/Buy0");
        // The direct rewardSoft and rewardHard calls made after that add nothing. The totals stay
        // at 1500 + 3000 = 4500 soft and 3 + 2 = 5 hard, on screen and in the save.
        Player.Run("call MainMenuCanvas MainMenuView.rewardSoft");
        Player.Run("call MainMenuCanvas MainMenuView.rewardHard");

        Assert.Equal("4500", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.Equal("5", Player.Text("MainMenuCanvas/Money/HardMoney"));
        Assert.Equal("4/5", Player.Text("MainMenuCanvas/EnergyBar/Energy"));
        GameData save = Save();
        Assert.Equal((4500, 5, 4), (save.getSoftMoneyAmount(), save.getHardMoneyAmount(), save.energy));
    }

    [Fact]
    public void TheMapShowsTheLevelsOfTheSaveAndSelectsOnlyOpenOnes()
    {
        // Levels 2 and 3 are opened and level 2 is marked complete, so its map sprite is the
        // finished one.
        StartWith(d => { Saves.Veteran(d, 2, 3); d.levels["level2"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel] = true; });
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("frames 30");
        LevelObject[] levels = On<RegionSelector>("MainMenuCanvas/LevelSelection/Map").levels;
        // Only the first three of the eight map levels are enabled.
        Assert.Equal(new[] { true, true, true, false, false, false, false, false }, levels.Select(l => l.isEnabled));
        Assert.Equal("levelFinishedSprite", levels[1].GetComponent<Image>().sprite.name);

        // (740, 100) is column 2, row 0, which is level 3. Selecting it fills the right panel and
        // the briefing's objectives.
        Player.Run("click MainMenuCanvas/LevelSelection/Map 740 100");
        Assert.True(Shown("MainMenuCanvas/LevelSelection/Map/Level3/Selected"));
        Assert.Equal("Skate Park", Player.Text("MainMenuCanvas/LevelSelection/RightPanel/Mission"));
        Assert.Equal("Blow up 4 enemies", Player.Text("MainMenuCanvas/Briefing/Objective2"));
        GameData save = Save();
        // The save's level index is the level's own levelIndex, 4 for the map's third level, not
        // its place on the map.
        Assert.Equal(4, save.getLevelIndex());
        Assert.Equal(levels[2].levelIndex, save.getLevelIndex());
        // Selecting a level copies the keys of its objectives into the save's targetAchievements.
        Assert.Equal(save.levels["level3"].objectives.Keys, save.targetAchievements.Keys);

        Assert.True(Shown("MainMenuCanvas/LevelSelection/RightPanel/BriefingButton"));

        // (1060, 460) is column 3, row 1, which is level 8 and closed. The click clears the
        // selection, hides the briefing button and sets the saved index to 0.
        Player.Run("click MainMenuCanvas/LevelSelection/Map 1060 460");
        Assert.False(Shown("MainMenuCanvas/LevelSelection/Map/Level3/Selected"));
        Assert.False(Shown("MainMenuCanvas/LevelSelection/RightPanel/BriefingButton"));
        Assert.Equal(0, Save().getLevelIndex());

        // Defaults reset the level index, so the map's old pick offers no briefing either.
        Player.Run("click MainMenuCanvas/LevelSelection/Map 740 100");
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        Player.Run("click MainMenuCanvas/Settings/RestoreDefaults");
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Assert.False(Shown("MainMenuCanvas/LevelSelection/RightPanel/BriefingButton"));
    }

    [Fact]
    public void TheBackButtonAndEscapeLeadBackThroughTheMenusStates()
    {
        Player.Start();
        MainMenuPresenter presenter = On<MainMenuPresenter>("MainMenuCanvas");
        // Each step is read from the presenter's returnMenuState.
        Player.Run("click MainMenuCanvas/MarketButton");
        Player.Run("click MainMenuCanvas/Market/Categories/Main");
        Assert.Equal(MainMenuState.MarketWeaponWheel, presenter.returnMenuState());
        // The back button goes one step, from the weapon wheel back to the weapons list.
        Player.Run("click MainMenuCanvas/TopBar/BackButton");
        Assert.Equal(MainMenuState.MarketWeapons, presenter.returnMenuState());
        Player.Run("click MainMenuCanvas/Market/Categories/Main");
        // Escape held down for five frames counts as a single press and goes back only one step,
        // to MarketWeapons.
        Player.Run("key Escape down");
        Player.Run("frames 5");
        Player.Run("key Escape up");
        Assert.Equal(MainMenuState.MarketWeapons, presenter.returnMenuState());
        Player.Run("frames 60");
        // After 60 quiet frames, a further Escape leaves the market for the main screen, bringing
        // the carousel back and hiding the market.
        Player.Run("key Escape");
        Player.Run("frames 60");
        Assert.Equal(MainMenuState.MainScreen, presenter.returnMenuState());
        Assert.True(Shown("MainMenuCanvas/ScrollView"));
        Assert.False(Shown("MainMenuCanvas/Market"));

        // Escape also closes the settings, free-mode and More screens, each back to the main
        // screen.
        Player.Run("call MainMenuCanvas MainMenuView.settingsButtonPressed");
        Player.Run("frames 60");
        Player.Run("key Escape");
        Player.Run("frames 60");
        Assert.Equal(MainMenuState.MainScreen, presenter.returnMenuState());
        Assert.False(Shown("MainMenuCanvas/Settings"));

        Player.Run("call MainMenuCanvas MainMenuView.freeModeButtonPressed");
        Assert.True(Shown("MainMenuCanvas/Free"));
        Player.Run("key Escape");
        Player.Run("frames 1");
        Assert.False(Shown("MainMenuCanvas/Free"));

        Player.Run("call MainMenuCanvas MainMenuView.moreButtonPressed");
        Assert.Equal(MainMenuState.More, presenter.returnMenuState());
        Player.Run("key Escape");
        Player.Run("frames 1");
        Assert.Equal(MainMenuState.MainScreen, presenter.returnMenuState());
    }

    [Fact]
    public void BackFromTheCurrencyShopOpenedOnTheMainScreenBringsTheCarouselBack()
    {
        // Opening the currency shop from the main screen hides the carousel. The back button,
        // given 60 frames, shows it again and hides the shop.
        Player.Start();
        Player.Run("click MainMenuCanvas/Money/SoftButton");
        Assert.False(Shown("MainMenuCanvas/ScrollView"));
        Player.Run("click MainMenuCanvas/TopBar/BackButton");
        Player.Run("frames 60");
        Assert.True(Shown("MainMenuCanvas/ScrollView"));
        Assert.False(Shown("MainMenuCanvas/Currency"));
    }

    [Fact]
    public void TheMenuTutorialAdvancesOnItsTapsAndIsDoneForGoodAtPlay()
    {
        // Level 1 is done and level 2 open, but the menu tutorial is not marked complete. So the
        // map opens with the tutorial in its ZoneCaptured state.
        StartWith(d => { d.levels["level1"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel] = true; d.levels["level2"].enabled = true; });
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("frames 30");
        MenuTutorialView tutorial = On<MenuTutorialView>("MainMenuCanvas/Tutorial");
        Assert.Equal(MenuTutorialView.TutorialState.ZoneCaptured, tutorial.tutorialState);

        var steps = new List<MenuTutorialView.TutorialState>();
        // The taps alternate between tutorial panels and the real map and briefing controls. Each
        // is followed by two frames and should move the tutorial one state on.
        foreach (string tap in new[] { "Tutorial/LevelSelectionPanel", "LevelSelection/Map 420 100", "LevelSelection/RightPanel/BriefingButton", "Tutorial/BriefingPanel", "Tutorial/Ammo", "Tutorial/Gang" })
        {
            Player.Run("click MainMenuCanvas/" + tap);
            Player.Run("frames 2");
            steps.Add(tutorial.tutorialState);
        }
        // The recorded states must equal every TutorialState after the first, in declaration
        // order. So the enum holds exactly seven values and the tutorial visits them in that
        // order.
        Assert.Equal(Enum.GetValues(typeof(MenuTutorialView.TutorialState)).Cast<MenuTutorialView.TutorialState>().Skip(1), steps);

        // Play in the briefing stores the tutorial as completed.
        Player.Run("click MainMenuCanvas/Briefing/PlayButton");
        Assert.True(Save().menuTutorialCompleted);
    }

    [Fact]
    public void TheCarouselSnapsToPagesAndOnlyTheCurrentPagesButtonWorks()
    {
        Player.Start();
        // The Settings page is not the current page, so its button's click opens nothing.
        Player.Run("click MainMenuCanvas/ScrollView/Content/SettingsPageScreen/SettingsPage");
        Assert.False(Shown("MainMenuCanvas/Settings"));

        // A touch drag to the left, released and given 60 frames, snaps the carousel to the
        // Settings page. The Market page's button is then no longer interactable.
        Player.Run("touch MainMenuCanvas/ScrollView down 600 300");
        Player.Run("touch MainMenuCanvas/ScrollView drag -10 0");
        Player.Run("touch MainMenuCanvas/ScrollView drag -300 0");
        Player.Run("touch MainMenuCanvas/ScrollView up");
        Player.Run("frames 60");
        Assert.True(On<Toggle>("MainMenuCanvas/ScrollView/Pagination/SettingsPage").isOn);
        Assert.False(On<Button>("MainMenuCanvas/ScrollView/Content/MarketPageScreen/MarketPage").interactable);

        // Now on the current page, the Settings button opens the settings.
        Player.Run("click MainMenuCanvas/ScrollView/Content/SettingsPageScreen/SettingsPage");
        Assert.True(Shown("MainMenuCanvas/Settings"));
    }

    [Fact]
    public void TheCarouselsArrowsTurnThePagesUpToTheEndsAndPlayOpensTheFirstLevel()
    {
        Player.Start();
        // Each Prev press gets 30 frames to turn the page; after two, Play is the current page.
        Player.Run("click MainMenuCanvas/ScrollView/PrevButton");
        Player.Run("frames 30");
        Player.Run("click MainMenuCanvas/ScrollView/PrevButton");
        Player.Run("frames 30");
        Assert.True(On<Toggle>("MainMenuCanvas/ScrollView/Pagination/Play").isOn);
        Player.Run("click MainMenuCanvas/ScrollView/Content/PlayScreen/Play");
        // Play loads the first level, whose scene name the scene command returns five seconds
        // later.
        Player.Run("wait 5");
        Assert.Equal("Getto_1lvl_new", Player.Run("scene"));
    }
}
