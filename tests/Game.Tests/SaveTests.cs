/*
 * Checks that loading replaces a save it cannot accept with the defaults. The rejected saves are
 * one written with an earlier GameData version and one whose serialized type is a GameData
 * subclass. Each is written to FileName.dat with a BinaryFormatter and 99999 soft money. The load
 * must return a plain GameData at the current version with the default 1500.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Service;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Serializable]
    class OtherSave : GameData { }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own save folder.
    /// </summary>
    public SaveTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void ASaveOfAnotherVersionOrNamingATypeNotTheSavesOwnIsReplacedByDefaults()
    {
        var files = new GameDataFileWork();
        GameData old = files.LoadGameData();
        old.version = old.version - 1;
        GameData other = new OtherSave();
        other.resetToDefaults();
        foreach (GameData save in new[] { old, other })
        {
            save.setSoftMoneyAmount(99999);
            using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "FileName.dat")))
                new BinaryFormatter().Serialize(file, save);

            GameData read = files.LoadGameData();

            Assert.IsType<GameData>(read);
            Assert.Equal(new GameData().version, read.version);
            Assert.Equal(1500, read.getSoftMoneyAmount());
        }
    }
}
