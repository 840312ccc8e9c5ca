/*
 * Deadline countdown on Time.time: IsFinished turns true once game time passes the deadline, and
 * TimerStop ends it immediately.
 */
using UnityEngine;

public class Timer
{
	private float timeToFinish;

	public Timer (float _time)
	{
			timeToFinish = Time.time + _time;
	}

	public bool IsFinished ()
	{
			if (Time.time > timeToFinish)
	{
		return true;
			}

			return false;
	}

	public float GetCurrentduration ()
	{
		return timeToFinish - Time.time;
	}

	public void TimerStop ()
	{
		timeToFinish = -1f;
	}
}
