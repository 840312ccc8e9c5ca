/*
 * Creates, swaps and destroys the single weapon object held on a character's weapon bone.
 * SetActiveWeapon takes a motor index in which 0 means empty hands, destroys the previous object,
 * loads the named prefab from weaponprefabs/ and initializes its WeaponBase with its abilities
 * and, for the hero, the reload display. The CharacterMain on the bone's root gets the new weapon
 * as currentWeapon, or null when the hands are emptied.
 */
using UnityEngine;
using System;
using ThirdPersonCover;

public class WeaponMotorBornDestroy {
	GameObject currentObject;
	string currentWeaponName = string.Empty;
	Gun cachedGunComponent;

	Transform weaponBone;

	public WeaponMotorBornDestroy(Transform _weaponBone){
		currentObject = null;
		weaponBone = _weaponBone;
	}

	public Gun SetActiveWeapon(WeaponDescription[] weaponSet, int _index, CharacterMain characterMain){
		//Old Description index 0 - for no weapon
		int index = _index - 1;

		if(index < 0) 
		{
			currentWeaponName = string.Empty ;
			if(currentObject != null){
				GameObject.Destroy(currentObject);
			}
			if(characterMain.myType == CharacterType.MainHero){
				MainController.instance.SetAmmoVisible (false);
			}
			Character().currentWeapon = null;
			return null;
		}

		// Names are compared in lowercase, so the held weapon returns the cached Gun without a new
		// instance.
		if(currentWeaponName.ToLower() == weaponSet[index].inGameWeaponName.ToLower())
			return cachedGunComponent;

		// Destroy previous weapon
		if(currentObject != null)GameObject.Destroy (currentObject);

		weaponSet[index].Item = BornNewWeapon(weaponSet[index].inGameWeaponName.ToLower());

		currentWeaponName = weaponSet[index].inGameWeaponName;

		
		// As in the empty branch, only the hero's weapon changes the ammo display.
		if(characterMain.myType == CharacterType.MainHero){
			MainController.instance.SetAmmoVisible (true);
		}

		return cachedGunComponent;
	}

	GameObject BornNewWeapon(string _weaponName){
		string path = "weaponprefabs/" + _weaponName;
		GameObject weaponResourceGO = ResourceManager.instance.GetResourceItemAsObject(path)as GameObject;
		currentObject = GameObject.Instantiate(weaponResourceGO, weaponBone); 
		// GetComponent gives null if the prefab has no Gun, and that null is what SetActiveWeapon
		// returns.
		cachedGunComponent = currentObject.GetComponent<Gun>();
		SetupWeapon(currentObject);
		return currentObject;
	}

	void SetupWeapon(GameObject _weapon){
		GameObject g = weaponBone.root.gameObject;//Hierarchy search root object
		WeaponBase weapon = _weapon.GetComponent<WeaponBase>();
		CharacterMain characterMain = g.GetComponent<CharacterMain>(); //COMPONENT CharacterMain assigned in root object, otherwise - nullReference
		characterMain.currentWeapon = weapon;
		ReloadController reloadController = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
		var stats = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(weapon.weaponName);
		// Bots pass a null display method, and only the hero's AutoFire is given the new
		// abilities.
		Action<int,int> displayAmmoMethod = null;
		if(characterMain.myType == CharacterType.MainHero){
			displayAmmoMethod = reloadController.DisplayRounds;
			AutoFire autofire = characterMain.GetComponent<AutoFire>();
			if(autofire != null){
				autofire.SetNewWeaponAbilities(stats);
			}
		}
		weapon.Initialize(g, stats, displayAmmoMethod);
	}

	CharacterMain Character(){
		GameObject g = weaponBone.root.gameObject;//Hierarchy search root object
		return g.GetComponent<CharacterMain>(); //COMPONENT CharacterMain assigned in root object, otherwise - nullReference
	}
}
