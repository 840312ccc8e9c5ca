using UnityEngine;

public class DebugBotBornComp : MonoBehaviour {
   
    private bool disabled = false;

    public void Start()
    {
        // The component removing itself is no bot death, so that removal is not reported.
        disabled = true;
        Destroy(this);
    }
    /// <summary>
    /// OnDisable and OnDestroy can both run for one object; the flag makes sure the bot death is
    /// reported only once.
    /// </summary>
    private void OnDisable() {
        if (disabled) return;
            AddBotDebugPanel.OneBotDead(GetComponent<CharacterMain>());
        disabled = true;
    }

    private void OnDestroy() {
        if (disabled) return;
             AddBotDebugPanel.OneBotDead(GetComponent<CharacterMain>());
        disabled = true;
    }
}
