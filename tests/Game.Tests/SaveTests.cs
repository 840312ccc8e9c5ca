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
}
