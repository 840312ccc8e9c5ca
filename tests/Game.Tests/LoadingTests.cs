/*
 * Checks how levels reach the game. It covers a built-in level and a level fetched as a bundle
 * from a local BundleServer and cached under the data directory. It also covers the version file
 * that names the bundle version and the root to fetch from, and starting a level when no server
 * answers. LoadingTests sets GAME_BUNDLE_HOST to its own server in the constructor and clears it
 * on Dispose; tests that need another host overwrite the variable themselves. LevelExitTests
 * covers replay through the loading scene and losing the connection mid-level.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts a server of its own.
    /// </summary>
    readonly BundleServer server = BundleServer.Start();

    public LoadingTests()
    {
        Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", server.Host);
    }

    public void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", null);
    }

    [Fact]
    public void ABuildLevelLoadsFromTheBriefing()
    {
        Player.Veteran(2);
        Player.StartMission(2);
        // The loading screen must exist right after the start, before the 300 frames that let the
        // level finish loading.
        Assert.NotNull(Commands.Find("MainMenuCanvas/LoadingScreen/loadingScreen"));
        Player.Run("frames 300");

        Assert.Equal("2st_new", SceneManager.GetActiveScene().name);
        // After starting the mission, the saved energy reads 4.
        Assert.Equal(4, new Service.GameDataFileWork().LoadGameData().energy);
    }

    [Fact]
    public void ABundleLevelIsDownloadedOnceThenTakenFromTheCache()
    {
        // Veteran returns the data directory, so the same save and cache can be reused by
        // Player.Start below.
        string dataDir = Player.Veteran(5);
        Player.StartMission(5);
        Player.Run("wait 5");

        Assert.Equal("5_st_new", SceneManager.GetActiveScene().name);
        Assert.Equal(1, new Service.GameDataFileWork().LoadGameData().bundleVersionNumber);
        // The first start downloads bundle version 1 and leaves exactly one file in the cache.
        Assert.Single(Directory.GetFiles(Path.Combine(dataDir, "cache")));

        // The server is stopped and the host is pointed at a local port where the test expects
        // nothing to listen. The restart can then reach level 5 only through the cached bundle.
        server.Dispose();
        Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", "127.0.0.1:1");
        Player.Start(dataDir: dataDir);
        Player.StartMission(5);
        Player.Run("wait 5");
        Assert.Equal("5_st_new", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheVersionFileGivesTheVersionAndTheRootTheBundlesAreTakenFromAndOneThatDoesNotReadKeepsTheSavedOnes()
    {
        // A throwaway site under the temp directory serves two files. Its version file holds
        // version 7 on the first line and a bundle root on the second. A scb2.dat under v7 lists
        // the level 7 scene.
        string site = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(site, "game", "v7"));
        File.WriteAllText(Path.Combine(site, "game", "version"), "7\r\nhttp://bundles.example/game/v7/\r\n");
        File.WriteAllText(Path.Combine(site, "game", "v7", "scb2.dat"), "Assets/Scenes/7_st_new.unity\n");
        using (BundleServer other = BundleServer.Start(site))
        {
            Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", other.Host);
            string dataDir = Player.Veteran(7);
            Player.StartMission(7);
            Player.Run("wait 5");
            Assert.Equal("7_st_new", SceneManager.GetActiveScene().name);
            Assert.Equal(7, new Service.GameDataFileWork().LoadGameData().bundleVersionNumber);

            // Two version files that do not read are tried: a bare 8 with no root, and a
            // v-prefixed version with its root on the same line. Each time, level 7 must still
            // load, and the saved version must stay 7.
            foreach (string version in new[] { "8", "v8 http://bundles.example/game/v8/" })
            {
                File.WriteAllText(Path.Combine(site, "game", "version"), version);
                Player.Start(dataDir: dataDir);
                Player.StartMission(7);
                Player.Run("wait 5");
                Assert.Equal("7_st_new", SceneManager.GetActiveScene().name);
            }
        }
        // This is read after the using block has stopped the server. The saved bundle version is
        // still 7.
        Assert.Equal(7, new Service.GameDataFileWork().LoadGameData().bundleVersionNumber);
    }

    [Fact]
    public void WithTheServerDownTheConnectionWindowShowsAndNoLevelLoads()
    {
        // With no server at the host, starting level 6 must stay on the main menu and show the
        // connection window.
        Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", "127.0.0.1:1");
        Player.Veteran(6);
        Player.StartMission(6);
        Player.Run("wait 5");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Commands.Find("MainMenuCanvas/ConnectionWindow/Panel").activeInHierarchy);
    }
}

public class LevelExitTests
{
    [Fact]
    public void ReplayGoesThroughTheLoadingSceneAndRunsItsScenarioOnce()
    {
        Player.Mission(2);
        int runs = 0;
        // The scenario hook counts its runs. A replay must pass through the loadingscene scene,
        // return to the level and run the hook exactly once.
        MainProcessLogic.instance.postBox.loadingSceneScenario = () => runs++;
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/ReplayButton");
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/Yes");
        Player.Run("frames 30");
        Assert.Equal("loadingscene", SceneManager.GetActiveScene().name);
        Player.Run("frames 120");

        Assert.Equal("2st_new", SceneManager.GetActiveScene().name);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void LosingTheInternetInALevelPausesItUntilThePlayerGoesToTheMapWithTheRoundsLeft()
    {
        Player.Mission(2);
        Level.Calm();
        Weapon.WeaponResource gun = Level.Hero.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo("gun");
        // Firing for half a second spends rounds, so the saved ammo checked later reflects the
        // rounds left rather than the starting count.
        Player.Run("touch Main/InGameCanvas/Controlls/FireControl down 640 360");
        Player.Run("wait 0.5");
        Player.Run("touch Main/InGameCanvas/Controlls/FireControl up");
        // GAME_OFFLINE makes the game act offline. The finally block clears it even if an
        // assertion fails, so later tests are not run offline.
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        try
        {
            // After 11 seconds offline, the error window must have paused the game. Cancel leads
            // to the map.
            Player.Run("wait 11");
            Assert.Equal(0f, Time.timeScale);
            Player.Run("click Main/InGameCanvas/InGameConnectionErrorWindow(Clone)/Cancel");
            Player.Run("frames 30");
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        }
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Commands.Find("MainMenuCanvas/LevelSelection").activeInHierarchy);
        // Going to the map must save the pistol's ammo as the rounds in the clip plus the reserve
        // at that moment.
        Assert.Equal(gun.rounds + gun.allHavingrounds, Player.Save().weapons["pistol"].ammo);
    }
}
