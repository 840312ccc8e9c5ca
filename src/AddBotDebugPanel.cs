using UnityEngine;

/// <summary>
/// Debug report of the bots: logs each one reported.
/// </summary>
public static class AddBotDebugPanel
{
    public static void OneBotDead(CharacterMain bot)
    {
        Debug.Log("Bot report: " + (bot != null ? bot.name : "none"));
    }
}
