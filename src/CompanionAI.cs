/*
 * Keeps a companion bound to the player: a coroutine rechecks at random intervals of 0.5 to 1.5
 * seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MobAI))]
public class CompanionAI : MonoBehaviour
{
    MobAI mobAI;
    // Use this for initialization
    void Start()
    {
        mobAI = GetComponent<MobAI>();
        StartCoroutine(SearchForMH());
    }

    System.Collections.IEnumerator SearchForMH()
    {
        while (true)
        {
			// A failed player lookup is swallowed and retried on the next tick; once a target
			// exists, the close-move distance is kept equal to minDistanceFromDefendTarget.
			if (mobAI.globalDefendOrFollowTarget == null) {
				try {
					mobAI.globalDefendOrFollowTarget = MainController.instance.GetPlayer().transform;
				} catch { }
            }
            else {
                mobAI.minDistanceTocloseMoveTarget = mobAI.minDistanceFromDefendTarget;
            }
            float delay = Random.Range(0.5f, 1.5f);
            yield return new WaitForSeconds(delay);
        }
    }
}
