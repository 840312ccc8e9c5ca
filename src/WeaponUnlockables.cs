/*
 * Filters a weapon list by unlock level.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponUnlockables : MonoBehaviour {

	public WeaponUnlockables()
	{
	}	

	public void Start()
	{
	}

	private void fillWeaponList()
	{	

	}

	/// <summary>
	/// Keeps the input order and includes weapons whose levelToUnlock equals the level; e.g. level
	/// 3 keeps unlock levels 0 to 3.
	/// </summary>
	public WeaponObject[] getCurrentUnlockedWeapons(WeaponObject[] list, int level)
	{
		List<WeaponObject> resultList = new List<WeaponObject>();
		foreach (WeaponObject item in list) 
		{
			if (item.levelToUnlock <= level) 
			{
				resultList.Add(item);
			}
		}
		return resultList.ToArray ();
	}

}
