/*
 * Base trigger that calls the overridable Activation when a timer runs out or when a matching
 * collider enters; subclasses supply the actual response.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour 
{
	public float timer = 0.0f;
	public ObjectTriggerType targetTriggerType;
	public Fraction fraction;
	public int possibleTriggerSwitch = 1;

	public class ActivationData
	{
		public GameObject adObject;
		public ActivationType type;
		public object Data;
	}
	public enum  ActivationType
	{
		notDefined = 0,
	}

	float startTime;
	protected virtual void Start ()
	{
		startTime = Time.time;
		Renderer rRenderer = GetComponent<Renderer> ();
		if (rRenderer != null)
		{
			Destroy (rRenderer);
		}
	}

	protected virtual void Update () 
	{
		// Once startTime + timer has passed, Activation runs on every frame, not once; e.g. timer
		// 2 started at time 5 fires each frame from time 7 on.
		if (timer > 0.0f && startTime + timer < Time.time) 
		{
			Activation ();
		}
	}

	protected virtual void OnTriggerEnter (Collider c)
	{
		// A timed trigger ignores all contact.
		if (timer > 0.0f) 
		{
			return;
		}

		I_GetObjectTriggerType oType = c.GetComponent<I_GetObjectTriggerType> ();
		I_ThisObjCanGetDamage oDamage = c.GetComponent<I_ThisObjCanGetDamage> ();

		// The trigger-type match is checked before the fraction match, and either one alone is
		// enough.
		if (oType != null && oType.GetTriggerType () == targetTriggerType)
		{
			Activation ();
			return;
		}

		if (oDamage != null && oDamage.GetMyFraction () == fraction) 
		{
			Activation ();
			return;
		}
	}

	protected virtual void Activation ()
	{
	}
}
