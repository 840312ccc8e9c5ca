/*
 * Spawn point that spins its child named Label each physics step and can instantiate the main hero
 * prefab at its own position.
 */
using UnityEngine;
using System.Collections;

public class HeroStartPoint : MonoBehaviour 
{
	GameObject label;
	void OnEnable()
	{
		StartCoroutine(InitCoroutine());
	}

	IEnumerator InitCoroutine()
	{
		while (true)
		{
			// The coroutine ends as soon as the game logic is missing or not initialized;
			// otherwise it keeps checking at the end of each frame.
			if(MainInGameLogic.GetInstance() == null || MainInGameLogic.GetInstance().Initialized == false)
			{
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	void OnDisable()
	{
	}

	void Start () 
	{
		label = transform.Find ("Label").gameObject;
	}

	void FixedUpdate () 
	{
		if (label != null) {
			label.transform.Rotate(Vector3.up * 200 * Time.fixedDeltaTime);
		}
	}

	public GameObject BornMainHero()
	{
		Object heroPrefab = ResourceManager.instance.GetResourceItemAsObject ("Prefabs/Character/MainHero");
		// The as-cast yields null if the loaded object is not a GameObject.
		GameObject hero = Instantiate (heroPrefab, transform.position, Quaternion.identity) as GameObject;

		return hero;
	}

	public bool IsThisPointInFov(RootCharacterController _playerController)
	{
		// Returns false for every controller.
		return false;
	}
}
