// Test helper: each test boots the game as `dotnet run` does, with its own save folder, and drives it
// with the start's commands. The engine stand-in is global state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Player
{
    /// <summary>Boots build scene 0 with a fresh save folder (or the given one) and runs the frames.</summary>
    public static string Start(int frames = 120, string dataDir = null)
    {
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Game.Boot();
        EngineLoop.Frames(frames);
        return dataDir;
    }

    public static string Run(string command)
    {
        return Commands.Run(command);
    }

    public static string Text(string path)
    {
        return Commands.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static GameData Save() { return new Service.GameDataFileWork().LoadGameData(); }

    public static T On<T>(string path) where T : Component { return Commands.Find(path).GetComponent<T>(); }

    public static bool Shown(string path) { return Commands.Find(path).activeInHierarchy; }

    /// <summary>A tap on an on-screen control of the level.</summary>
    public static void Tap(string control)
    {
        Run("touch Main/InGameCanvas/Controlls/" + control + " down 640 360");
        Run("touch Main/InGameCanvas/Controlls/" + control + " up");
    }

    /// <summary>A player past the first level and the menu tutorial, with the levels open; boots into the menu.</summary>
    public static string Veteran(params int[] openLevels)
    {
        string dataDir = Start();
        Saves.Change(d => Saves.Veteran(d, openLevels));
        return Start(dataDir: dataDir);
    }

    /// <summary>From the map: the level's region, its briefing (where the given taps are made), Play.</summary>
    public static void StartMission(int level, params string[] briefingTaps)
    {
        Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Run("frames 30");
        int column = (level - 1) % 4, row = (level - 1) / 4;
        Run("click MainMenuCanvas/LevelSelection/Map " + (320 * column + 100) + " " + (360 * row + 100));
        Run("click MainMenuCanvas/LevelSelection/RightPanel/BriefingButton");
        Run("frames 30");
        foreach (string tap in briefingTaps)
            Run("click MainMenuCanvas/Briefing/" + tap);
        Run("click MainMenuCanvas/Briefing/PlayButton");
    }

    /// <summary>A veteran enters the (build) level from its briefing and plays its first seconds.</summary>
    public static void Mission(int level)
    {
        Veteran(level);
        StartMission(level);
        Run("wait 5");
    }

    /// <summary>No error or exception was logged since the boot.</summary>
    public static void NoErrors()
    {
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
    }
}

public static class Saves
{
    /// <summary>Changes the save of the current GAME_DATA_DIR as the game would have written it.</summary>
    public static void Change(System.Action<GameData> change)
    {
        var files = new Service.GameDataFileWork();
        GameData data = files.LoadGameData();
        change(data);
        files.SaveGameData(data);
    }

    /// <summary>A player past the first level and the menu tutorial, with the given levels open.</summary>
    public static void Veteran(GameData data, params int[] openLevels)
    {
        data.levels["level1"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel] = true;
        data.menuTutorialCompleted = true;
        foreach (int level in openLevels)
            data.levels["level" + level].enabled = true;
    }
}

public static class Level
{
    public static GameObject Hero { get { return MainController.instance.GetPlayer(); } }

    public static CharacterMain Character(string name) { return Commands.Find(name).GetComponent<CharacterMain>(); }

    public static CharacterMain[] Foes()
    {
        return Object.FindObjectsOfType<CharacterMain>().Where(c => c.myFraction == Fraction.Foe).ToArray();
    }

    /// <summary>A hit of the damage by the character's held weapon, as its shots give it.</summary>
    public static void Hit(CharacterMain target, float damage, CharacterMain shooter)
    {
        target.GetDamage(damage, shooter.currentWeapon.gameObject);
    }

    /// <summary>The bots stop thinking: they neither move nor fire.</summary>
    public static void Calm()
    {
        foreach (MobAI ai in Object.FindObjectsOfType<MobAI>())
            ai.enabled = false;
    }

    public static void KillAllFoes()
    {
        foreach (CharacterMain foe in Foes())
            Hit(foe, 10000f, Hero.GetComponent<CharacterMain>());
    }
}
