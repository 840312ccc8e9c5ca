/*
 * Holds one weapon's shop data and runs its menu cell: stats, costs, unlock level and purchase
 * flags, plus the UI objects that show them. The view methods toggle the new-weapon label, the
 * unavailable overlay and the buy button. fillWeaponInfo writes the localized stats into the info
 * texts. setWeaponAvailableView reports a weapon not yet seen to MainMenuView, and
 * newWeaponLableDisable marks the weapon as seen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class WeaponObject : MonoBehaviour 
{
	
	public int levelToUnlock;

	public bool bought;
	public bool isAvailable;

	public bool isTrial;
	public bool wasTested;
	/// <summary>
	/// Set by newWeaponLableDisable or setWasWatched; once it is true, the new-weapon label and the
	/// availability report are no longer triggered.
	/// </summary>
	bool wasWatched;

	public string weaponBuyTypeString;

	public string weaponName;
	public string weaponDisplayName;
	public weaponCategory category;

	public GameObject childView;
	public GameObject newWeaponLabel;
	public GameObject ammoSprite;

	public Sprite normalTexture;
	public Sprite highlightedTexture;
	public Sprite detailTexture;
	public Sprite briefingTexture;
	public GameObject unavailableSprite;

	public Sprite normalBuyButtonTexture;
	public Sprite boughtBuyButtonTexture;
	public Button buyButton;
	public Text buyCost;
	public Image buyType;
	Sprite boughtTexture;

	public int ammoCostAmount;
	public int weaponCostSoft;
	public int weaponCostHard;
	public int ammoIncreaseAmount;
	public int ammoMaxAmount; 

	public  int force;
	public  int damage;
	public  int accuracy;
	public  int distance;
	public  int ammo;
	public  int ammoCartriges;

	public	Text	infoWeaponName;
	public	Text	infoWeaponForce;
	public	Text	infoWeaponDamage;
	public	Text	infoWeaponAccuracy;
	public	Text	infoWeaponDistance;
	public	Text	infoWeaponAmmo;
	public	Text	infoWeaponAmmoCartridges;

	public MainMenuView view;

	public bool getWasWatched()
	{
		return wasWatched;
	}

	public void setWasWatched(bool value)
	{
		wasWatched = value;
	}



	public void weaponSelected()
	{
	}

	public void weaponUnselected()
	{
	}

	public void newWeaponLableEnable()
	{
		// The label appears only for weapons that are neither bought nor seen.
		if (!wasWatched && !bought) 
		{
			newWeaponLabel.SetActive(true);

		}
	}

	public void newWeaponLableDisable()
	{
		newWeaponLabel.SetActive(false);
		wasWatched = true;
	}

	public	void setWeaponUnavailableView()
	{
		unavailableSprite.gameObject.SetActive(true);
		// Disables buying; setWeaponAvailableView hides the overlay but does not make the button
		// interactable again.
		buyButton.interactable = false;
	}

	public	void setWeaponAvailableView()
	{
		unavailableSprite.gameObject.SetActive(false);
		if (!wasWatched) 
		{
			view.weaponBecameAvailable(this);
		}
	}

	public	void fillWeaponInfo(GameData gameData)
	{
		infoWeaponName.text			= weaponDisplayName + "";
		// Each stat is its localized label followed directly by the number, with no separator
		// added here.
		infoWeaponForce.text		= GetLocalizedLabel.getLabel("Force")		+ force;
		infoWeaponDamage.text		= GetLocalizedLabel.getLabel("Damage")		+ damage;
		infoWeaponAccuracy.text 	= GetLocalizedLabel.getLabel("Accuracy")	+ accuracy;
		infoWeaponDistance.text		= GetLocalizedLabel.getLabel("Distance")	+ distance;
		infoWeaponAmmo.text 		= "" + ammo;
		infoWeaponAmmoCartridges.text = "" + ammoCartriges;

		// The ammo count and its icon show only for bought weapons.
		if (!bought) 
		{
			ammoSprite.SetActive (false);
			infoWeaponAmmo.gameObject.SetActive (false);
		} 
		else 
		{
			ammoSprite.SetActive (true);
			infoWeaponAmmo.gameObject.SetActive (true);
		}
	}

	public enum weaponCategory 
	{
		secondary,
		main,
		special
	}

	public void discountCost()
	{
		// Cuts 10% using integer math, so the discount rounds down: 155 becomes 155 - 15 = 140,
		// costs under 10 stay the same, and repeated calls compound.
		weaponCostHard -= weaponCostHard*10/100;
		weaponCostSoft -= weaponCostSoft*10/100;
	}
}
