/*
 * Blocks reuse of cover objects: the cover now occupied is always refused, and a cover that was
 * left is refused for five seconds afterwards. Update must receive the current hiding place each
 * frame, because exits are detected only there.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideZoneLastTimeVerifier
{
	private class HideZoneElement
	{
        public float lastTimeExit;
		public GameObject zoneObj;

		public HideZoneElement(GameObject _gameObject)
		{
			lastTimeExit = Time.time;
			zoneObj = _gameObject;
		}
	}

    public HideZoneLastTimeVerifier()
    {
        zones = new List<HideZoneElement>();
    }
    
    private const float EXIT_FROM_ZONE_DELAY = 5f;
    
    GameObject cachedHideZone = null;
    List<HideZoneElement> zones;

    public bool CanToUseThisZone(GameObject _zone)
    {
        if(_zone == cachedHideZone)
            return false;
            
        for(int i = 0; i < zones.Count; i++)
        {
            // Entries older than the delay are pruned in place; i-- keeps the index on the element
            // that shifted down.
            if(zones[i].lastTimeExit + EXIT_FROM_ZONE_DELAY < Time.time)
            {
                zones.RemoveAt(i);
                i--;
                continue;
            }
        }

        foreach (var zone in zones)
        {
            if(zone.zoneObj == _zone)
                return false;
        }
        return true;  
    }

    public void ExitFromZone(GameObject _hidingPlace)
    {
        zones.Add(new HideZoneElement(_hidingPlace));
    }
    
    public void Update(GameObject _cover)
    {
        if(_cover == null && cachedHideZone != null)
        {
            ExitFromZone(cachedHideZone);
            cachedHideZone = null;
        }
        else if(cachedHideZone != _cover)
        {
            // Switching directly from one cover to another records the previous cover as exited.
            ExitFromZone(cachedHideZone);
            cachedHideZone = _cover;
        }
    }
}
