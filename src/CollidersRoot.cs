/*
 * On start, removes the Renderer from each direct child so that the child colliders stay in the
 * scene but are not drawn.
 */
using UnityEngine;

public class CollidersRoot : MonoBehaviour 
{
	void Start () 
	{
		TurnOffAllRenderesInChildren ();
	}

	void Update () 
	{
	}

	void TurnOffAllRenderesInChildren()
	{
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
		{
			Renderer curRenderer = transform.GetChild (i).GetComponent<Renderer> ();
			if (curRenderer != null)
			{
				Destroy (curRenderer);
			}
		}
	}
}
