using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Service;
using UnityEngine;
using Xunit;

public class SaveTests
{
    public SaveTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void SavedChangesAreReadBack()
    {
        var files = new GameDataFileWork();
        GameData data = files.LoadGameData();
        data.setHardMoneyAmount(77);
        data.weapons["uzi"].isBought = true;
        data.levels["level2"].enabled = true;
        data.setLanguage("EN");

        files.SaveGameData(data);
        GameData read = files.LoadGameData();

        Assert.Equal(77, read.getHardMoneyAmount());
        Assert.True(read.weapons["uzi"].isBought);
        Assert.True(read.levels["level2"].enabled);
        Assert.Equal("EN", read.getLanguage());
        Assert.False(read.levels["level2"].objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel]);
    }

    [Fact]
    public void ASaveOfAnotherVersionIsReplacedByDefaults()
    {
        var files = new GameDataFileWork();
        GameData old = files.LoadGameData();
        old.version = old.version - 1;
        old.setSoftMoneyAmount(99999);
        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "FileName.dat")))
            new BinaryFormatter().Serialize(file, old);

        GameData read = files.LoadGameData();

        Assert.Equal(new GameData().version, read.version);
        Assert.Equal(1500, read.getSoftMoneyAmount());
    }

    [Fact]
    public void ResetToDefaultsReplacesTheSave()
    {
        var files = new GameDataFileWork();
        GameData data = files.LoadGameData();
        data.setSoftMoneyAmount(5);
        files.SaveGameData(data);

        GameData reset = files.ResetGameDataToDefaults();

        Assert.Equal(1500, reset.getSoftMoneyAmount());
        Assert.Equal(1500, files.LoadGameData().getSoftMoneyAmount());
    }
}
