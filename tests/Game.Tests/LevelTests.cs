/*
 * Drives level scenes end to end through the static Player, Level and Commands helpers:
 * Player.Mission starts a level, Player.Run feeds text commands such as click, frames, wait,
 * touch, set and call, and the assertions then read the scene hierarchy, the in-game singletons
 * and the save. Every test here begins by starting its own mission. LevelTests plays build levels.
 * DownloadedLevelTests points the GAME_BUNDLE_HOST environment variable at a local BundleServer
 * for each test instance, so the levels it loads can be fetched from that server, and clears the
 * variable again on disposal.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Player;

public class LevelTests
{
    /// <summary>
    /// Parses the money total label on the level-complete panel clone. int.Parse throws if the
    /// label is missing, empty or not a plain integer, so call it only after enough frames have run
    /// for the panel to appear.
    /// </summary>
    static int Total() { return int.Parse(Player.Text("Main/InGameCanvas/LevelCompletePanel(Clone)/moneyTotal")); }

    [Fact]
    public void ALevelStartsWithTheHeroItsHudAndTheFoes()
    {
        Player.Mission(2);

        // The test needs Mission to return only after level setup has finished. Otherwise
        // Initialized, the hero and the three foes would not be ready to check.
        Assert.True(MainInGameLogic.GetInstance().Initialized);
        Assert.NotNull(Level.Hero);
        Assert.Equal(3, Level.Foes().Length);
        // A full health bar has a fill amount of exactly 1.
        Assert.Equal(1f, Commands.Find("Main/InGameCanvas/HUD/HealthBar/healthFill").GetComponent<Image>().fillAmount);
        Assert.Equal("12/24", Player.Text("Main/InGameCanvas/Controlls/Reload/Text"));
        // 1500 is the starting money that the win test later adds its banked total to.
        Assert.Equal("1500", Player.Text("Main/InGameCanvas/HUD/Money"));
    }

    [Fact]
    public void APopupSlotWithOnlyAnInfoBoxShowsTheMessageForItsTime()
    {
        Player.Mission(2);
        // Rewires the first message box item into the case being tested, a slot with only an info
        // box: the info box becomes the text's game object and the text component is set to null.
        // MessageToScreen must still show the popup.
        OnScreenMessager.MessageBoxItem popup = On<OnScreenMessager>("Main/InGameCanvas/Messages").mboxItems[0];
        popup.infoBox = popup.txtComp.gameObject;
        popup.txtComp = null;
        OnScreenMessager.MessageToScreen("hello", OnScreenMessager.MesswindowType.popup, 1f);
        // Five frames let the message appear before the label is read. Waiting two seconds
        // outlasts its one-second display time, so the popup must be hidden by then.
        Player.Run("frames 5");
        Assert.Equal("hello", Player.Text("Main/InGameCanvas/PopupText"));
        Player.Run("wait 2");
        Assert.False(Shown("Main/InGameCanvas/PopupText"));
    }

    [Fact]
    public void WinningPaysTheBonusesOfObjectivesMetForTheFirstTimeDoubleDoublesItOnceAndContinueBanksIt()
    {
        Player.Mission(2);
        // targets holds the level's bonus values that the expected total is built from.
        GameData targets = MainProcessLogic.instance.postBox.gameData;
        // Four headshots and 70 money collected in the level are set before winning. The test
        // expects this to meet the DoHeadshots objective and to add the 70 straight into the
        // total.
        MainInGameLogic.GetInstance().mainAchievements.SetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoHeadshots, 4);
        MainInGameLogic.GetInstance().cachedGameData.softMoneyAmountReceivedInlevel = 70;
        Level.KillAllFoes();
        Player.Run("frames 900");
        // First win: the level-complete bonus, plus the CompleteLevel and DoHeadshots objective
        // bonuses, plus the 70 collected.
        Assert.Equal(targets.bonusLevelComplete + targets.targetAchievementsBonus[MainInGameLogic.WhatToDoAchievement.CompleteLevel]
            + targets.targetAchievementsBonus[MainInGameLogic.WhatToDoAchievement.DoHeadshots] + 70, Total());

        // Replaying and winning again, with no headshots and no collected money, must pay only the
        // level-complete bonus, because both objectives were already met on the first win.
        Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/ReplayButton");
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/Yes");
        Player.Run("frames 240");
        Level.KillAllFoes();
        Player.Run("frames 900");
        int total = Total();
        Assert.Equal(MainProcessLogic.instance.postBox.gameData.bonusLevelComplete, total);
        // DoubleButton is tapped twice, yet the total doubles only once. A total of 300 reads 600
        // afterward, not 1200.
        for (int tap = 0; tap < 2; tap++)
        {
            Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/DoubleButton");
            Player.Run("frames 300");
        }
        Assert.Equal(2 * total, Total());

        Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/ContinueButton");
        Player.Run("frames 60");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        GameData save = Save();
        // Continue banks the doubled total onto the 1500 starting money, marks level 2's
        // CompleteLevel objective, enables level 3 and grants some XP.
        Assert.Equal(1500 + 2 * total, save.getSoftMoneyAmount());
        Assert.True(save.levels["level2"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel]);
        Assert.True(save.levels["level3"].enabled);
        Assert.True(save.xp.getCurrentXp() > 0);
    }

    [Fact]
    public void PauseStopsTimeAndTheMainMenuButtonLeavesWithTimeRunning()
    {
        Player.Mission(2);
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        // Pause sets the time scale to 0, and Back resumes it at 1.
        Assert.Equal(0f, Time.timeScale);
        Player.Run("click Main/InGameCanvas/GameMenu/BackButton");
        Assert.Equal(1f, Time.timeScale);

        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("frames 30");
        // Leaving for the main menu from a paused game must restore the time scale to 1. Otherwise
        // anything in the menu scene driven by scaled time would stay frozen.
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/MainMenuButton");
        Player.Run("frames 60");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void InGameSettingsAreSavedWhenThePanelCloses()
    {
        Player.Mission(2);
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/SettingsButton");
        // The sliders are set while the settings panel is open. The save is read only after Close
        // and 60 frames, which is the moment the test name says the settings are written.
        Player.Run("set Main/InGameCanvas/SettingsScrollView/DifficultySlider 2");
        Player.Run("set Main/InGameCanvas/SettingsScrollView/VolumeSlider 0.25");
        Player.Run("click Main/InGameCanvas/SettingsScrollView/Close");
        Player.Run("frames 60");

        Assert.Equal(2, Save().getDifficultyLevel());
        Assert.Equal(0.25f, Save().getVolumeData());
    }

    [Fact]
    public void ContinueRevivesForAnAdTwiceThenReadsAndAsksReplayAndSurrenderGoesToTheMap()
    {
        Player.Mission(2);
        Level.Calm();
        CharacterMain hero = Level.Hero.GetComponent<CharacterMain>();
        // The first two deaths are continued through the ad button, with eight seconds for the ad.
        // Each continue must leave a quarter of maximum health, e.g. 25 for a hero with a maximum
        // of 100.
        for (int death = 1; death <= 2; death++)
        {
            Level.Hit(hero, 1000f, Level.Foes()[0]);
            Player.Run("frames 30");
            Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/ContinueBut");
            Player.Run("wait 8");
            Assert.Equal(hero.maxCharacterHealth * 0.25f, hero.characterHealth);
        }
        // On the third death no ad continue is offered. The button's label becomes the localized
        // value of its key, and clicking it asks the mission replay question; No dismisses that
        // question.
        Level.Hit(hero, 1000f, Level.Foes()[0]);
        Player.Run("frames 30");
        Assert.Equal(Localization.value("ПЕРЕИГРАТЬ"), Player.Text("Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/ContinueBut/Text"));
        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/ContinueBut");
        Assert.Equal(Localization.value("missionreplay"), Player.Text("Main/InGameCanvas/ModalWindow/Panel/Question"));
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/No");

        // Surrender confirmed with Yes must reach the main menu with time running again.
        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/SurrenderButton");
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/Yes");
        Player.Run("frames 60");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ReplayFromThePauseMenuReloadsTheLevelWithoutAnError()
    {
        Player.Mission(2);
        // The level runs for three seconds before the replay and three more after it. Any logged
        // error containing "Exception" fails the test, and the same level scene must be active
        // again.
        Player.Run("wait 3");
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/ReplayButton");
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/Yes");
        Player.Run("wait 3");

        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("Exception"));
        Assert.Equal("2st_new", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EventsCountTheDeadFoesAndTellWhenTheCompanionIsKnockedOut()
    {
        Player.Mission(2);
        // An overkill hit kills one of the three foes and another knocks out the companion.
        // Progress must then read 33 percent, and the popup must name the companion.
        Level.Hit(Level.Foes()[0], 10000f, Level.Hero.GetComponent<CharacterMain>());
        Level.Hit(Level.Character("Companion"), 10000f, Level.Foes()[0]);
        Player.Run("wait 1");

        Assert.Equal(33, MainInGameLogic.GetInstance().mainvariables.progressPercent);
        Assert.Equal("Companion unconscious", Player.Text("Main/InGameCanvas/PopupText"));
    }

    [Fact]
    public void TheSmallMapOpensTheBigMapWhichThePinchZoomsWithinItsBounds()
    {
        Player.Mission(2);
        Player.Run("click Main/InGameCanvas/Map/SmallMap");
        Camera bigMap = Commands.Find("BigMapCamera").GetComponent<Camera>();
        GestureRecognizer pinch = bigMap.GetComponent<GestureRecognizer>();
        // Twenty pinches of -0.5 each push the zoom past its limit, so the orthographic size must
        // stop at the negated minimum of the recognizer's CameraOrthosize range.
        for (int i = 0; i < 20; i++)
            Player.Run("call BigMapCamera GestureRecognizer.PinchEmulate -0.5");
        Assert.Equal(-pinch.CameraOrthosize.min, bigMap.orthographicSize);
    }

    [Fact]
    public void DeathStopsTimeAndPaidRevivesNeedThePriceRefillTheClipsAndRestoreTheHero()
    {
        Player.Mission(2);
        Level.Calm();
        IngameMoneyWeaponsData money = MainInGameLogic.GetInstance().cachedGameData;
        // Hard money one short of its revive price and soft money exactly at its price leave only
        // the soft revive affordable.
        money.hardMoneyAmount = Defaults.Prices.priceInHardForRevive - 1;
        money.softMoneyAmount = Defaults.Prices.priceInSoftForRevive;
        CharacterMain hero = Level.Hero.GetComponent<CharacterMain>();
        // The gun's reserve before dying. The soft revive must add two 12-round clips to it, e.g.
        // a reserve of 24 becomes 48.
        int reserve = hero.characterWeaponsSet.GetAmmo("gun").allHavingrounds;
        Level.Hit(hero, 1000f, Level.Foes()[0]);
        Player.Run("frames 30");
        // Death stops time while the dead panel is shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(On<Button>("Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevHardButton").interactable);
        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevSoftButton");
        Player.Run("wait 8");
        Assert.Equal(reserve + 2 * 12, hero.characterWeaponsSet.GetAmmo("gun").allHavingrounds);
        // The soft revive spends exactly its price, leaving 0.
        Assert.Equal(0, money.softMoneyAmount);

        // Now only the hard money matches its price, so the soft button is disabled. The hard
        // revive must bring back full health, the Active state and running time, and spend the
        // hard money to 0.
        money.hardMoneyAmount = Defaults.Prices.priceInHardForRevive;
        Level.Hit(hero, 1000f, Level.Foes()[0]);
        Player.Run("frames 30");
        Assert.False(On<Button>("Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevSoftButton").interactable);
        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevHardButton");
        Player.Run("wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((hero.maxCharacterHealth, CharacterStates.Active), (hero.characterHealth, hero.GetCurrentCharacterState()));
        Assert.Equal(0, money.hardMoneyAmount);
    }

    [Fact]
    public void TheCompanionsPickedInTheBriefingAreBornBesideTheHero()
    {
        // Veteran prepares a save for level 2, and StartMission is given GangPlus twice for the
        // briefing, choosing two companions.
        Player.Veteran(2);
        Player.StartMission(2, "GangPlus", "GangPlus");
        Player.Run("wait 5");

        // Three companions are expected: the level's own one named Companion and the two picked in
        // the briefing. The two picked ones must be initialized and within 6 units of the hero.
        CharacterMain[] companions = Object.FindObjectsOfType<CompanionAI>().Select(c => c.GetComponent<CharacterMain>()).ToArray();
        Assert.Equal(3, companions.Length);
        Assert.Equal(2, companions.Count(c => c.name != "Companion" && c.amIInitialized && Vector3.Distance(c.transform.position, Level.Hero.transform.position) < 6f));
    }

    [Fact]
    public void EnemyHealthGrowsWithTheDifficultyAndTheLevel()
    {
        Player.Mission(2);
        MainInGameLogic logic = MainInGameLogic.GetInstance();
        // The expected values imply the multiplier: base health times 0.75 at difficulty 0 or 1.5
        // at difficulty 2, times 1.1 for this level. For example, 100 becomes 82.5 or 165. The
        // comparison is to three decimal places.
        MainProcessLogic.instance.postBox.gameData.setDifficultyLevel(0);
        Assert.Equal(100f * 0.75f * 1.1f, logic.HealthLevelMultiplier(100f), 3);
        MainProcessLogic.instance.postBox.gameData.setDifficultyLevel(2);
        Assert.Equal(100f * 1.5f * 1.1f, logic.HealthLevelMultiplier(100f), 3);
        // The foe that has already spawned is checked against 1.1 times 100, unaffected by the
        // difficulty changes made above.
        Assert.Equal(100f * 1.1f, Level.Foes()[0].maxCharacterHealth, 3);
    }
}

public class DownloadedLevelTests : System.IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own server and its own setting of
    /// the host variable.
    /// </summary>
    readonly BundleServer server = BundleServer.Start();

    public DownloadedLevelTests() { System.Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", server.Host); }

    public void Dispose()
    {
        server.Dispose();
        // Clearing the variable keeps this server's host from leaking into later tests after the
        // server is gone.
        System.Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", null);
    }

    [Fact]
    public void TheBossAnnouncesItselfItsPanelFollowsItsHealthAndGoesWithIt()
    {
        Player.Mission(8);
        Level.Calm();
        Assert.Equal(Localization.value("boss appears"), Player.Text("Main/InGameCanvas/PopupText"));
        CharacterMain boss = Level.Character("Boss");
        Image bar = Commands.Find("Main/InGameCanvas/BossInfoPanel(Clone)/HealthBar/healthFill").GetComponent<Image>();

        // Halving the boss's current health should give a fill of 0.5, checked to two places. The
        // flying damage number shows the damage truncated to an int, e.g. 125.5 shows as 125.
        float damage = boss.characterHealth / 2f;
        Level.Hit(boss, damage, Level.Hero.GetComponent<CharacterMain>());
        Player.Run("frames 5");
        Assert.Equal(0.5f, bar.fillAmount, 2);
        Assert.Contains(Object.FindObjectsOfType<FlyMessage>(), m => m.messageText.text == ((int)damage).ToString());

        Level.Hit(boss, 100000f, Level.Hero.GetComponent<CharacterMain>());
        Player.Run("wait 1");
        // == null is used because Unity's overloaded equality reports a destroyed object as null
        // even while the reference is still held. The overkill hit above must have destroyed the
        // boss panel.
        Assert.True(bar == null);
        Assert.Equal(Localization.value("boss elemenated"), Player.Text("Main/InGameCanvas/PopupText"));
    }

    [Fact]
    public void TheRestartButtonKillsTheHeroAndReloadsADownloadedLevel()
    {
        Player.Mission(5);
        GameObject oldHero = Level.Hero;
        // A touch down on the restart button must kill the hero and reload level 5. The old hero
        // is destroyed, and a new one exists.
        Player.Run("touch Main/InGameCanvas/RestartButton down 10 10");
        Player.Run("wait 5");

        Assert.Equal("5_st_new", SceneManager.GetActiveScene().name);
        Assert.True(oldHero == null);
        Assert.NotNull(Level.Hero);
    }
}
