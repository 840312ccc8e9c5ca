/*
 * Companion version of the root character controller. At start it waits for the game logic and for
 * CharacterMain to finish initializing, then stores the initial health scaled by
 * HealthLevelMultiplier. On death it switches to ragdoll, goes inactive, raises a
 * CompanionUnconscious event and hands off to the base inactive routine with 15 and that stored
 * health. If death comes before setup finishes, startHealth is still 0.
 */
using System.Collections;
using UnityEngine;

public class CompanionCharacterController : RootCharacterController
{
    private float startHealth;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartProcess());
    }

    private IEnumerator StartProcess()
    {
        yield return new WaitWhile(() => MainInGameLogic.GetInstance() == null);

        var charMainComp = GetComponent<CharacterMain>();
        while (!charMainComp.amIInitialized)
            yield return new WaitForSeconds(0.1f);

        startHealth = MainInGameLogic.GetInstance().HealthLevelMultiplier(charMainComp.InitialCharacterHealth);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Die()
    {
        if (characterState != CharacterStates.Alive) return;

        TurnRegDoll(true);
        SetPlayerState(CharacterStates.Inactive);
        StartCoroutine(InactiveAction(15, startHealth));
    }
    
    public override IEnumerator InactiveAction(float persDeadDelay, float reviveHealth)
    {
        EventManager.Invoke(new EventManager.SimpleEvent(EventManager.SimpleEvent.EventType.CompanionUnconscious, gameObject, string.Empty));
        
        // The base routine runs as its own coroutine, so this one finishes after 0.1 s and does
        // not wait for it.
        StartCoroutine(base.InactiveAction(persDeadDelay, reviveHealth));
        yield return new WaitForSeconds(0.1f);
    }
}
