/*
 * Trigger zone marking a hiding place for one fraction; on start it only logs an error that points
 * to Cover. Its helpers strip renderers from itself and from its Anchor and ShootAnchor children.
 * CalculateMyDirection probes four horizontal directions to find the side backed by an obstacle.
 * The init coroutine waits frame by frame until the game logic exists and is initialized.
 */
using UnityEngine;
using System.Collections;

public class HideZone : MonoBehaviour 
{
	public Fraction 			allowedFraction;
	private bool				needStayColliderCheck = false;
	public HidingPlaceType		zoneIs = HidingPlaceType.VerticalLeft;
	public Vector3				thisHZdirection = Vector3.zero;

	void Start () 
	{
		Debug.LogError(this.name + " component is obsolete. try to use Cover ", true);
	}

	void TurnOffRenderers()
	{
		Renderer rRenderer = GetComponent<Renderer> ();
		if (rRenderer != null)
		{
			Destroy (rRenderer);
		}

		Transform anchor = transform.SearchHierarchyForChild("Anchor", true);
		if (anchor != null && anchor.GetComponent<Renderer> () != null)
		{
			Destroy (anchor.GetComponent<Renderer> ());
		}

		anchor = transform.SearchHierarchyForChild("ShootAnchor", true);
		if (anchor != null && anchor.GetComponent<Renderer> () != null)
		{
			Destroy (anchor.GetComponent<Renderer> ());
		}
	}

	void OnEnable()
	{
		StartCoroutine(InitCoroutine());
	}

	/// <summary>
	/// Raises needStayColliderCheck every 0.5 seconds for as long as the coroutine runs.
	/// </summary>
	IEnumerator ColliderCheckCoroutine()
	{
		Debug.Log ("Starting colliders Check " + this.name, false, null);
		while (true)
		{
			needStayColliderCheck = true;
			yield return new WaitForSeconds (0.5f);
		}
	}

	IEnumerator InitCoroutine()
	{
		while (true)
		{
			// Exits once MainInGameLogic exists and is initialized; until then it re-checks at the
			// end of each frame.
			if(MainInGameLogic.GetInstance() != null && MainInGameLogic.GetInstance().Initialized)
			{
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	public void OnTriggerExit(Collider other)
	{
		RootCharacterController rRootCharacterController = other.GetComponent<RootCharacterController> ();
		if (rRootCharacterController != null)
		{
		}
	}

	void CalculateMyDirection()
	{
		// The probe order is forward, right, back, left; when several rays hit obstacles the last
		// one wins, e.g. hits on right and back leave thisHZdirection as back.
		Vector3[] dirs = new Vector3[] {
			transform.forward,
			transform.right,
			transform.forward * -1f,
			transform.right * -1f
		};

		foreach (var d in dirs) 
		{
			Ray r = new Ray (transform.position, d);
			RaycastHit rHit;
			// Rays reach 1.5 units. A miss, or a hit on a character, counts as open and is drawn
			// white for 50 seconds.
			if (Physics.Raycast (r, out rHit, 1.5f)) 
			{
				GameObject colObj = rHit.collider.gameObject;
				if (IsObjectObstacle(colObj))
				{
					thisHZdirection = d;
					UnityEngine.Debug.DrawRay (r.origin, r.direction * 1.5f, Color.red, 50f);
				}
				else
				{
					UnityEngine.Debug.DrawRay (r.origin, r.direction * 1.5f, Color.white, 50f);
				}
			} 
			else 
			{
				UnityEngine.Debug.DrawRay (r.origin, r.direction * 1.5f, Color.white, 50f);
			}
		}
		// The field is not reset before probing, so a direction from an earlier call or from the
		// Inspector is kept when no ray meets an obstacle.
		if (thisHZdirection == Vector3.zero) 
		{
			Debug.LogError ("Wrong HidingPlace Direction on " + this.name, false);
		}
	}

	bool IsObjectObstacle(GameObject _ob)
	{
		// Anything hit counts as an obstacle unless it carries a CharacterMain component.
		bool res = true;

		var cm = _ob.GetComponent<CharacterMain>();
		if (cm != null)
		{
			res = false;
		}

		return res;
	}
}
