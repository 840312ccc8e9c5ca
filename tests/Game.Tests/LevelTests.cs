using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static GameData Save() { return new Service.GameDataFileWork().LoadGameData(); }

    [Fact]
    public void ALevelStartsWithTheHeroItsHudAndTheFoes()
    {
        Player.Mission(2);

        Assert.True(MainInGameLogic.GetInstance().Initialized);
        Assert.NotNull(Level.Hero);
        Assert.Equal(3, Level.Foes().Length);
        Assert.Equal(1f, Commands.Find("Main/InGameCanvas/HUD/HealthBar/healthFill").GetComponent<Image>().fillAmount);
        Assert.Equal("12/24", Player.Text("Main/InGameCanvas/Controlls/Reload/Text"));
        Assert.Equal("1500", Player.Text("Main/InGameCanvas/HUD/Money"));
    }

    [Fact]
    public void WinningCountsTheRewardsAndContinueBanksThemAndOpensTheNextLevel()
    {
        Player.Mission(2);
        Level.KillAllFoes();
        Player.Run("frames 600");
        string total = Player.Text("Main/InGameCanvas/LevelCompletePanel(Clone)/moneyTotal");

        Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/ContinueButton");
        Player.Run("frames 60");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        GameData save = Save();
        Assert.Equal(1500 + int.Parse(total), save.getSoftMoneyAmount());
        Assert.True(save.levels["level2"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel]);
        Assert.True(save.levels["level3"].enabled);
        Assert.True(save.xp.getCurrentXp() > 0);
    }

    [Fact]
    public void DoubleDoublesTheRewardOnce()
    {
        Player.Mission(2);
        Level.KillAllFoes();
        Player.Run("frames 600");
        int before = int.Parse(Player.Text("Main/InGameCanvas/LevelCompletePanel(Clone)/moneyTotal"));

        Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/DoubleButton");
        Player.Run("frames 300");
        Player.Run("click Main/InGameCanvas/LevelCompletePanel(Clone)/RootPanel/DoubleButton");
        Player.Run("frames 300");

        Assert.Equal(2 * before, int.Parse(Player.Text("Main/InGameCanvas/LevelCompletePanel(Clone)/moneyTotal")));
    }

    [Fact]
    public void DyingOpensTheDeathPanelWhereTheHeroIsRevivedForHardMoneyButNotForSoft()
    {
        Player.Mission(2);
        Level.Hit(Level.Hero.GetComponent<CharacterMain>(), 1000f, Level.Foes()[0]);
        Player.Run("frames 60");

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("2", Player.Text("Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevHardButton/HardMoneyText"));
        Assert.False(Commands.Find("Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevSoftButton").GetComponent<Button>().interactable);

        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/RevHardButton");
        Player.Run("wait 3");

        Assert.Equal(1f, Time.timeScale);
        CharacterMain hero = Level.Hero.GetComponent<CharacterMain>();
        Assert.Equal(hero.maxCharacterHealth, hero.characterHealth);
        Assert.Equal(CharacterStates.Active, hero.GetCurrentCharacterState());
        Assert.Equal(1, MainInGameLogic.GetInstance().cachedGameData.hardMoneyAmount);
    }

    [Fact]
    public void PauseStopsTimeAndTheMainMenuButtonLeavesWithTimeRunning()
    {
        Player.Mission(2);
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Player.Run("click Main/InGameCanvas/GameMenu/BackButton");
        Assert.Equal(1f, Time.timeScale);

        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("frames 30");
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
        Player.Run("set Main/InGameCanvas/SettingsScrollView/DifficultySlider 2");
        Player.Run("set Main/InGameCanvas/SettingsScrollView/VolumeSlider 0.25");
        Player.Run("click Main/InGameCanvas/SettingsScrollView/Close");
        Player.Run("frames 60");

        Assert.Equal(2, Save().getDifficultyLevel());
        Assert.Equal(0.25f, Save().getVolumeData());
    }
}
