// Test helper: each test boots the game as `dotnet run` does, with its own save folder, and drives it
// with the start's commands. The engine stand-in is global state, so tests run one at a time.
using System;
using System.IO;
using UnityEngine;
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

    /// <summary>No error or exception was logged since the boot.</summary>
    public static void NoErrors()
    {
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
    }
}
