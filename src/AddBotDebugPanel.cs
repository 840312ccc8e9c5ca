using UnityEngine;

/// <summary>
/// Debug report of the bots: counts each one reported and logs it.
/// </summary>
public static class AddBotDebugPanel
{
    public static int botsReported;

    public static void OneBotDead(CharacterMain bot)
    {
        botsReported++;
        Debug.Log("Bot report " + botsReported + ": " + (bot != null ? bot.name : "none"));
    }
}
