/*
 * Pairs an AI mission type with a countdown Timer whose length depends on that type. The timer
 * starts lazily on the first IsMissionComplete call or through StartMission, and
 * SetMissionComplete forces it into a finished state.
 */
using System;
using UnityEngine;

public class AIMissionItem
{
		private AIMissionsType type;
		private Timer timer;

	[Serializable]
		public class DebugMissionInfo
		{
				public AIMissionsType type;
				public float missionDurationtimer;

		}

		public AIMissionItem (AIMissionsType _type)
		{
				type = _type;
				timer = null;
		}


		/// <summary>
		/// A null timer makes the call throw, so a mission not yet started reports NotAllowed and
		/// 0.
		/// </summary>
		public void GetDebugMissionInfo (ref DebugMissionInfo info)
		{
				try
				{
						info.type = type;
						info.missionDurationtimer = timer.GetCurrentduration ();
				}
				catch
				{
						info.type = AIMissionsType.NotAllowed;
						info.missionDurationtimer = 0;
				}
		}

		/// <summary>
		/// Seconds per mission, e.g. SearchForHide gives 20; unlisted types keep the default 1.
		/// </summary>
		private float GetMissionDuration (AIMissionsType _type)
		{
				float duration = 1.0f;
				switch (_type)
				{
				case AIMissionsType.Wait:
						duration = 4f;
						break;

				case AIMissionsType.MoveToTarget:
						duration = 3f;
						break;

				case AIMissionsType.TargetShoot:
						duration = 3f;
						break;

				case AIMissionsType.Idle:
						duration = 1f;
						break;

				case AIMissionsType.SearchForHide:
						duration = 20f;
						break;
				}

				return duration;
		}

		public void StartMission ()
		{
				timer = new Timer (GetMissionDuration (type));
		}

		public bool IsMissionComplete ()
		{
				if (timer == null)
				{
						StartMission ();
						return false;
				}
			
				return timer.IsFinished ();

		}

		/// <summary>
		/// Without a timer, Timer(-1) sets a deadline one second in the past, so IsFinished is
		/// already true.
		/// </summary>
		public void SetMissionComplete ()
		{
				if (timer == null)
						timer = new Timer (-1);
				else
						timer.TimerStop ();
		}

		public AIMissionsType GetMissionType ()
		{
				return type;
		}
}
