// The EntryPoint scene (build scene 0): the persistent object with the game's own start logic.
using UnityEngine;

public static class EntryPointScene
{
    public static void Build()
    {
        var main = new GameObject("MainProcess", typeof(MainProcessLogic), typeof(Monetization));
        Filler.Fill(main);
    }
}
