// `dotnet run --project Game.csproj`: the player. Starts the bundle server stand-in unless
// GAME_BUNDLE_HOST names one, boots the game and reads commands from standard input, one a line,
// until `quit` or the end of input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        BundleServer server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BUNDLE_HOST")))
        {
            server = BundleServer.Start();
            Environment.SetEnvironmentVariable("GAME_BUNDLE_HOST", server.Host);
        }
        Game.Boot();
        Console.WriteLine("started in scene " + SceneManager.GetActiveScene().name + "; type a command (frames N, texts, click PATH, ... quit)");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
                break;
            Console.WriteLine(Commands.Run(line));
        }
        EngineLoop.Broadcast("OnApplicationQuit");
        Console.WriteLine("bye");
        server?.Dispose();
    }
}
