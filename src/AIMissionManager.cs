/*
 * Chooses and advances a queue of AI missions for one character. Each frame OneFrameOperation
 * passes the current hiding place to a HideZoneLastTimeVerifier, asks ChooseMission for new work
 * when the queue is empty, and drops the head once it completes. ChooseMission finds the nearest
 * live enemy of another fraction and decides between guarding the follow target and engaging. When
 * engaging, it builds a set of allowed mission types and draws one at random in proportion to the
 * weights taken from MobAI. The cover search filters cached Cover objects by fraction, facing
 * angle, distance and recent use, then takes the one whose surface is nearest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ThirdPersonCover;

public class AIMissionManager
{
    [Serializable]
    public class MissionList: List<AIMissionItem>
    {
        public bool IsLastMissionSearchForHide
        {
            get;
            protected set;
        }


        /// <summary>
        /// Add and Insert hide the List methods rather than override them, so items added through a
        /// plain List&lt;AIMissionItem&gt; reference skip the flag update; Clear and RemoveAt leave
        /// the flag unchanged.
        /// </summary>
        new public void Add(AIMissionItem _item)
        {
            ChangeLastMission(_item);
            base.Add(_item);
        }

        new public void Insert(Int32 index, AIMissionItem _item)
        {
            ChangeLastMission(_item);
            base.Insert(index, _item);
        }

        void ChangeLastMission(AIMissionItem _item)
        {
            // Idle and Wait fall to the default branch and keep the flag, so queuing SearchForHide
            // then Wait still reads true; ChooseMission then leaves cover out of the next set
            // until a MoveToTarget or TargetShoot item is added.
            switch (_item.GetMissionType())
            {
                case AIMissionsType.SearchForHide:
                    IsLastMissionSearchForHide = true;
                    break;
                case AIMissionsType.MoveToTarget:
                case AIMissionsType.TargetShoot:
                    IsLastMissionSearchForHide = false;
                    break;
                default:
                    break;
            }
        }
    }

    #region MissionWeights
    [Serializable]
	public class MissionsTypeWeight
    {
		public AIMissionsType _type;
		public float weight;
		/// <summary>
		/// A chosen SearchForHide moves the character to cover only when the MoveToTarget weight is
		/// above this value.
		/// </summary>
		public static float MIN_THRESHHOLD_FOR_WEIGHT = 0.1f;
	}

	private enum MissionsWeights
	{
		HideOrMove,
		MoveOrShoot,
		Zero,
		One,
		none
	}

	private const Int32 MAX_ALLOWED_HIDEZONECOUNT = 100;

    public MissionList missions;
	List<MissionsTypeWeight> missionsTypeWeight;
	
	#endregion
	#region PrivateVariables
	private RootCharacterController rootController;
	private GameObject myGameObject;
	private CharacterMain myCharacterMain;
	private MobAI myAI;
	private Transform TargetHideZone;
	private AIMissionsType DebugCachedMissionType = AIMissionsType.NotAllowed;
	
	/// <summary>
	/// Reused buffer for cover candidates; each call reads only the entries it wrote this time, so
	/// leftovers from earlier calls are ignored.
	/// </summary>
	private GameObject[] closestHideZOnes = new GameObject[MAX_ALLOWED_HIDEZONECOUNT];
    
    private HideZoneLastTimeVerifier hideZonesLastTimeVerifier = null;
	#endregion
	#region MissionManagmentMethods
	/// <summary>
	/// Reads the RootCharacterController, CharacterMain and MobAI components from the given object,
	/// so all three must be present on it.
	/// </summary>
	public AIMissionManager(GameObject _go)
	{
        missions = new MissionList();
		myGameObject = _go;
        rootController = myGameObject.GetComponent<RootCharacterController>();
		myCharacterMain = myGameObject.GetComponent<CharacterMain>();
		myAI = myGameObject.GetComponent<MobAI>();
        hideZonesLastTimeVerifier = new HideZoneLastTimeVerifier();

        missionsTypeWeight = myAI.missionsTypeWeight;
	}
	
	/// <summary>
	/// Does nothing while a non-Idle mission is queued; an Idle head is cleared only when forced,
	/// and otherwise the queue is kept.
	/// </summary>
	public void ChooseMission(Boolean _forceMissionChange = false)
	{
		if(missions.Count > 0 && missions[0].GetMissionType() != AIMissionsType.Idle)
            return;
        
		if(missions.Count > 0)
        {
            if(_forceMissionChange)
            {
                missions.Clear();
            }
            else
            {
                return;
            }
        }

        GameObject nearestEnemy = GetNearestEnemy();
        Boolean needFollowOrDefend = true;
		// Engage when there is no follow target, or when the enemy's distance to that target minus
		// FireDistance is within maxDistanceFromDefendTarget; otherwise the character returns to
		// the target. Example: distance 30, FireDistance 10 and max 25 give 20 <= 25, so it
		// engages.
		if(myAI.globalDefendOrFollowTarget == null)
            needFollowOrDefend = true;
        else if(nearestEnemy == null)
            needFollowOrDefend = false;
        else if(Extensions.Distance(nearestEnemy, myAI.globalDefendOrFollowTarget.gameObject) - myAI.FireDistance <= myAI.maxDistanceFromDefendTarget)
            needFollowOrDefend = true;
        else
            needFollowOrDefend = false;
            
        if(needFollowOrDefend)
        {
            if(nearestEnemy == null)
            {
                missions.Add (new AIMissionItem(AIMissionsType.Idle));
                return;
            }
            else
            {
                // aimTarget has to be set before GetNearestHidingObject runs, because that
                // method's angle checks read it.
                myAI.aimTarget = nearestEnemy.transform;
            }
    		GameObject closestHidingPlace = GetNearestHidingObject(nearestEnemy);
            Cover closestCover = null;
           
            if(closestHidingPlace != null)
                closestCover = closestHidingPlace.GetComponent<ThirdPersonCover.Cover>();
                   
            Single enemyDistance = Extensions.Distance(myGameObject, nearestEnemy);

            List<AIMissionsType> possibleMissionsInSet = new List<AIMissionsType>();
            
            // Cover is offered only when its nearest point is within HidingPlacesRadius, the enemy
            // is beyond AngryDistance, the last flagged mission was not SearchForHide, and the
            // verifier accepts the zone.
            if(closestHidingPlace != null)
            {
                Single dist = Vector3.Distance(myGameObject.transform.position, closestCover.GetClosestPointOnCover(myGameObject.transform.position));
                if(dist < myAI.HidingPlacesRadius && enemyDistance > myAI.AngryDistance && !missions.IsLastMissionSearchForHide && hideZonesLastTimeVerifier.CanToUseThisZone(closestHidingPlace))
                    possibleMissionsInSet.Add(AIMissionsType.SearchForHide);
            }
                
            // The enemy becomes the target before IsCloseToFire and DoICanToSeeTheTarget are
            // queried.
            myAI.SetNewTarget(nearestEnemy.transform);
            if(myAI.IsCloseToFire() && myAI.DoICanToSeeTheTarget())
                possibleMissionsInSet.Add(AIMissionsType.TargetShoot);
                
            // MoveToTarget is always offered, so the set is never empty; the draw can still return
            // Idle, which reaches the default branch and queues nothing.
            possibleMissionsInSet.Add(AIMissionsType.MoveToTarget);

            switch(GetMissionsTypeByWeight(possibleMissionsInSet))
            {
                case AIMissionsType.SearchForHide:
                    // If the MoveToTarget weight is at or below the threshold, the character does
                    // not walk to cover. It waits only if it already sits in that same cover;
                    // otherwise nothing is queued, and the next frame chooses again.
                    if(GetMissionWeight(AIMissionsType.MoveToTarget) > MissionsTypeWeight.MIN_THRESHHOLD_FOR_WEIGHT)
                    {
						Vector3 closestCoverPoint = closestHidingPlace.GetComponent<ThirdPersonCover.Cover>().GetClosestPointOnCover(myGameObject.transform.position);
                        myAI.SetNewMoveTargetPosition(closestCoverPoint, 0.2f);
						TargetHideZone = closestHidingPlace.transform;


                        // Once OneFrameOperation drops SearchForHide on reaching the cover, this
                        // Wait becomes the head and stays until it reports completion.
                        missions.Add (new AIMissionItem(AIMissionsType.SearchForHide));
						missions.Add (new AIMissionItem(AIMissionsType.Wait));
                    }
                    else if(rootController.hidingPlace != null && closestHidingPlace != null && rootController.hidingPlace == closestHidingPlace)
                    {
                        myAI.SetNewTarget(rootController.transform);
                        missions.Add (new AIMissionItem(AIMissionsType.Wait));
                    }
                    break;
                case AIMissionsType.Wait:
                    break;
                case AIMissionsType.TargetShoot:
                    missions.Add (new AIMissionItem(AIMissionsType.TargetShoot));
                    break;
                case AIMissionsType.MoveToTarget:
                    myAI.SetNewTarget(nearestEnemy.transform);
                    missions.Add (new AIMissionItem(AIMissionsType.MoveToTarget));
                    break;
                default:
                    break;
            }
            
        }
        else
        {
            
            if(nearestEnemy != null)
            {
                myAI.aimTarget = nearestEnemy.transform;
            }
            else
            {
                myAI.aimTarget = null;
            }
            // Guard mode walks back to the follow target while still aiming at any nearby enemy.
            myAI.SetNewTarget(myAI.globalDefendOrFollowTarget);
            missions.Add (new AIMissionItem(AIMissionsType.MoveToTarget));
        }
    }
    
    /// <summary>
    /// Returns the first weight listed for the type, or 0 when the type has no entry.
    /// </summary>
    Single GetMissionWeight(AIMissionsType _missionType)
    {
        foreach(MissionsTypeWeight weightItem in missionsTypeWeight)
        {
            if(weightItem._type == _missionType)
                return weightItem.weight;
        }
        
        return 0f;
    }
    
    AIMissionsType GetMissionsTypeByWeight(List<AIMissionsType> _possibleMissionsSet)
    {
        Single weightValue = 0f;
        
        AIMissionsType resultMission = AIMissionsType.Idle;
        
        // An empty weight list logs an error and yields Idle, which ChooseMission leaves unqueued.
        if(missionsTypeWeight.Count < 1)
        {
            Debug.LogError("no mission weights set in " + rootController.gameObject.name);
            return resultMission;
        }
        List<MissionsTypeWeight> availableMissionWeights = new List<MissionsTypeWeight>();
        
        foreach(AIMissionsType currentMissionInSet in _possibleMissionsSet)
        {
            // Types with no weight entry are skipped. Types listed more than once are logged and
            // skipped too, so they can never be drawn.
            List<MissionsTypeWeight> chosenMission = missionsTypeWeight.Where(curMissWeight => curMissWeight._type == currentMissionInSet).ToList();
            if(chosenMission.Count == 0)
                continue;
            
            if(chosenMission.Count != 1)
            {
                Debug.LogError(rootController.name + " wrong missionsSet");
                continue;
            }
            
            weightValue += chosenMission[0].weight;
            availableMissionWeights.Add(chosenMission[0]);
        }
        
        // Example: weights 2 and 3 give a range of 0 to 5; a draw of 1.5 picks the first, and 2.5
        // falls in the second's interval from 2 to 5.
        Single randomValue = UnityEngine.Random.Range(0, weightValue);
        
        // If no type survives, the total is 0 and nothing can match, so Idle is returned. The
        // float overload of Random.Range can also return its upper bound, and a draw equal to the
        // total matches no interval, which again gives Idle.
        Single intervalV = 0f;
        foreach(MissionsTypeWeight missionW in availableMissionWeights)
        {
            // Each weight owns the interval that follows the running total of those before it.
            if(randomValue < intervalV + missionW.weight)
            {
                resultMission = missionW._type;
                break;
            }
            intervalV += missionW.weight;
        }

        return resultMission;
    }


    /// <summary>
    /// Returns DebugAim when it is set. Otherwise it scans destroyableObjects for the closest alive
    /// object of another fraction, counting only those strictly nearer than senseDistance, and
    /// returns null if none qualify.
    /// </summary>
    private GameObject GetNearestEnemy()
    {
        if (rootController.DebugAim != null) {
            return rootController.DebugAim;
        }

        GameObject nearestEnemy = null;
        try
        {
            Single nearestEnemyDistance = myAI.senseDistance;
            
            foreach (var destrObj in MainInGameLogic.GetInstance().mainvariables.destroyableObjects.Keys)
            {
                if(myGameObject == destrObj)
                    continue;
                    
                if(MainInGameLogic.GetInstance().mainvariables.destroyableObjects[destrObj].GetMyFraction() == myCharacterMain.GetMyFraction())
                    continue;
                    
                if(MainInGameLogic.GetInstance().mainvariables.destroyableObjects[destrObj].GetCurrentCharacterState() != CharacterStates.Alive)
                    continue;
                
                Single dist = (destrObj.transform.position - myGameObject.transform.position).magnitude;
                
                if(dist < nearestEnemyDistance)
                {
                    nearestEnemyDistance = dist;
                    nearestEnemy = destrObj;
                }
            }
        }
        catch(Exception e)
        {
            // An exception during the scan is logged, and the closest enemy found before it is
            // still returned.
            Debug.LogError("Somethings wrong in MissionManager " + e.Message);
        }
        return nearestEnemy;
    }

	#endregion

	#region HiddingZonesSection

	/// <summary>
	/// A candidate cover must allow this fraction and face the aim target within 40 degrees as seen
	/// from the MobAI and within 30 degrees as seen from the cover. It must also pass the verifier
	/// and be strictly closer to the enemy than the character is. Of up to 100 candidates, the one
	/// whose nearest cover point is closest to the character wins.
	/// </summary>
	GameObject GetNearestHidingObject(GameObject _nearestEnemy)
	{
		Int32 closestHideZonesCount = 0;
	    GameObject nearestHideObj = null;
	
	    Single maxHideZoneDistanceToDanger = Extensions.Distance(myGameObject, _nearestEnemy);
	

        Dictionary<GameObject, Cover> cachedCovers = CoverSearch.CoverCacher.goCoverCache;
		foreach(GameObject hideGO in CoverSearch.CoverCacher.goCoverCache.Keys)
	    {
	        Fraction fraction = cachedCovers[hideGO].allowedFraction;
	        if (fraction != Fraction.All && fraction != myCharacterMain.GetMyFraction())
	            continue;
	         
	        if(!IsHideZoneDirectionCorrect(hideGO))
	            continue;

            if (!hideZonesLastTimeVerifier.CanToUseThisZone(hideGO))
	            continue;
	            
	        // Example: standing 20 units from the enemy, a cover 25 units from it is skipped and
	        // one 15 units away is kept.
	        if(Extensions.Distance(_nearestEnemy, hideGO) >= maxHideZoneDistanceToDanger)
	            continue;
	        
			Vector3 directionToEnemy = myAI.aimTarget.position - hideGO.transform.position;
	        Vector3 hideZoneDirection = CoverSearch.CoverCacher.goCoverCache[hideGO].thisHZdirection;
	
	        Single angle = Vector3.Angle(directionToEnemy, hideZoneDirection);

	        if(angle >= 30f)
	            continue;
	            
	        closestHideZOnes[closestHideZonesCount] = hideGO;
	        closestHideZonesCount++;
	        
	        // The first 100 candidates fill the buffer; the search stops there and compares them.
	        if(closestHideZonesCount >= MAX_ALLOWED_HIDEZONECOUNT)
	            break;
	    }
	    
	    // Distance is measured to the nearest point on each cover's surface rather than to its
	    // transform.
	    Single closestHideZonesDistance = Single.PositiveInfinity;
	
	    for(Int32 i = 0; i < closestHideZonesCount; i++)
	    {
            Cover cvr = ThirdPersonCover.CoverSearch.CoverCacher.GetCoverFromGameObject (closestHideZOnes[i]);
            Single dist = Vector3.Distance(cvr.GetClosestPointOnCover(myGameObject.transform.position), myGameObject.transform.position);
	        if(dist < closestHideZonesDistance)
	        {
	            closestHideZonesDistance = dist;
                nearestHideObj = cvr.gameObject;
	        }
	    }
	
	    return nearestHideObj;
	}
    #endregion
    /// <summary>
    /// Must run every frame, because the verifier learns that the character left a cover only
    /// through this call.
    /// </summary>
    public void OneFrameOperation()
    {
        hideZonesLastTimeVerifier.Update (rootController.hidingPlace);
        if(missions.Count < 1)
        {
            ChooseMission();
            
            try
            {
                // Any failure here, including an empty queue when ChooseMission queued nothing, is
                // swallowed, and the next check returns.
                ObjectMessagesVisualizer.ThrowMessage(myGameObject, missions[0].GetMissionType().ToString(), false);
            }
            catch{};
            
        }
        if(missions.Count < 1)
            return;
        
        // A completed head is dropped, and the next item is handled in the same frame.
        if(missions[0].IsMissionComplete())
        {
            missions.RemoveAt(0);
            if(missions.Count < 1)
                return;
        }

        switch(missions[0].GetMissionType())
        {
            case AIMissionsType.SearchForHide:
                // SearchForHide counts as done when the character's current hiding place is the
                // cover chosen in ChooseMission, whatever IsMissionComplete reports.
                if(rootController.hidingPlace != null && TargetHideZone == rootController.hidingPlace.transform)
                {
                    missions.RemoveAt(0);
                    return;
                }
                break;
            case AIMissionsType.Wait:
                break;
                case AIMissionsType.MoveToTarget:
                    break;
        }
    }
	
	/// <summary>
	/// Compares the direction from the MobAI to its aim target with the cover's stored facing;
	/// angles up to and including 40 degrees pass.
	/// </summary>
	private Boolean IsHideZoneDirectionCorrect (GameObject _goHideZone)
	{
		Vector3 directionToEnemy = myAI.aimTarget.position - myAI.transform.position;
		Vector3 hideZoneDirection = CoverSearch.CoverCacher.goCoverCache[_goHideZone].thisHZdirection;

		Single angle = Vector3.Angle (directionToEnemy, hideZoneDirection);

		if (angle > 40f)
			return false;
	    
		return true;
	}
}
