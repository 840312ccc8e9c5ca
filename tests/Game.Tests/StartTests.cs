/*
 * Boots a fresh save folder and checks the main menu's starting values: level 1, 0 of 50 XP, 1500
 * soft and 3 hard money, and energy 5/5. It also checks that the save file was written and that no
 * error was logged.
 */
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsFromEntryPointIntoTheMainMenuWithTheNewSavesValues()
    {
        string dataDir = Player.Start();

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("1", Player.Text("MainMenuCanvas/XPBar/Level"));
        Assert.Equal("0 / 50", Player.Text("MainMenuCanvas/XPBar/XP"));
        Assert.Equal("1500", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.Equal("3", Player.Text("MainMenuCanvas/Money/HardMoney"));
        Assert.Equal("5/5", Player.Text("MainMenuCanvas/EnergyBar/Energy"));
        Assert.True(File.Exists(Path.Combine(dataDir, "FileName.dat")));
        Player.NoErrors();
    }
}
