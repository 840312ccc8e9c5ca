/*
 * Destroys this object when the CharacterMain on its root object reports a death, and listens for
 * that only while enabled.
 */
using UnityEngine;

public class AttackMarkerSelfDestroy : MonoBehaviour 
{
	private void OnEnable()
	{
		transform.root.GetComponent<CharacterMain>().OnDieCharacterEvent += SelfDestroy;
	}
	private void OnDisable()
	{
		transform.root.GetComponent<CharacterMain>().OnDieCharacterEvent -= SelfDestroy;
	}
	public void SelfDestroy(CharacterMain characterMain)
	{
		Destroy (gameObject);
	}
}
