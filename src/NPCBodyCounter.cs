using System.Linq;
using UnityEngine;

/// <summary>
/// Counts the level's foes as they die: the level's progress is the share of them dead, and the
/// level is won when the last one dies.
/// </summary>
public class NPCBodyCounter
{
    readonly int foesAtStart;
    int foesDead;

    public NPCBodyCounter()
    {
        foesAtStart = Object.FindObjectsOfType<CharacterMain>().Count(c => c.myFraction == Fraction.Foe);
    }

    public void OnNPCDeath(GameObject npc)
    {
        CharacterMain character = npc != null ? npc.GetComponent<CharacterMain>() : null;
        if (character == null || character.myFraction != Fraction.Foe)
            return;
        foesDead++;
        MainInGameLogic logic = MainInGameLogic.GetInstance();
        logic.mainvariables.progressPercent = foesAtStart > 0 ? Mathf.Min(100, foesDead * 100 / foesAtStart) : 100;
        if (foesDead >= foesAtStart)
            logic.AllEnemiesDead();
    }
}
