/*
 * Drives the main-menu tutorial as a fixed sequence of steps, one per TutorialState value.
 * tutorialStart stores the game data and shows the current step. Each click handler then advances
 * TutorialTypeNumber by one, casts it to the next state and calls stateChanged, which runs the
 * matching step method. Each step shows its hint and arrows, hides the previous ones, and toggles
 * blockers, raycast targets and buttons so the player is steered to one control. The last step
 * records in GameData that the tutorial is completed.
 */
using UnityEngine;
using System;
using MaterialUI;
using UnityEngine.UI;

public class MenuTutorialView : MonoBehaviour 
{

	public bool isTutorial;

	public GameObject topBarBackButton;

	public enum TutorialState 
	{
		ZoneCaptured,
		NewZoneSelect, 
		PlayZone,
		PrepareBriefing,
		AmmoPickup,
		GangPickup,
		FinalPlay
	};

	public TutorialState tutorialState;

	/// <summary>
	/// Index of the current step, starting at 0 (ZoneCaptured); the click handlers keep
	/// tutorialState matching it.
	/// </summary>
	int TutorialTypeNumber;
	/// <summary>
	/// Highest step index: the 7 states give 6, so clicks stop advancing once FinalPlay is reached.
	/// </summary>
	int numberOfTutorialTypes = Enum.GetValues (typeof(TutorialState)).Length-1;

	public LevelObject level2;
	public LevelObject level1;

	public GameObject playBlock;
	public GameObject topBarBlock;
	public GameObject playArrow;

	public GameObject lockSprite;

	public GameObject gangSelectedArrow;
	public GameObject secondaryWeaponSelectArrow;

	public GameObject levelSelectionTutorialPanel;
	public GameObject briefingTutorialPanel;
	public GameObject playButton;

	public GameObject tutorialCaptured;
	public GameObject tutorialZoneSelect;
	public GameObject tutorialBriefing;
	public GameObject tutorialAmmo;
	public GameObject tutorialGang;
	public GameObject tutorialPlay;

	public GameObject levelSelectBlocker;
	public GameObject levelCapturedBlocker;

	public GameObject levelArrorSprite;
	public GameObject levelPlayArrowSprite;
	public GameObject levelsParent;

	public GameObject rightPanelParent;

	public GameObject ammoArrow;
	public GameObject tutorialAmmoBlock;
	public Button pistolButtonPrev;
	public Button pistolButtonNext;
	public Button pistolGetMore;
	public GameObject pistolParent;
	/// <summary>
	/// Lets the ammo step be advanced only once, even if its handler fires again; gangClicked does
	/// the same for the gang step.
	/// </summary>
	bool ammoClicked;

	public GameObject gangArrow;
	public GameObject gangParent;
	public Button gangButtonPrev;
	public Button gangButtonNext;
	public Button gangMore;
	bool gangClicked;

	GameData data;

	private void stateChanged()
	{
		// Relies on the enum order matching the step order, so adding a state also needs a case
		// here.
		switch (tutorialState)
		{
		case TutorialState.ZoneCaptured:
			zoneCaptured ();
			break;
		case TutorialState.NewZoneSelect:
			newZoneSelect ();
			break;
		case TutorialState.PlayZone:
			playZone ();
			break;
		case TutorialState.PrepareBriefing:
			prepareBriefing ();
			break;
		case TutorialState.AmmoPickup:
			ammoPickup ();
			break;
		case TutorialState.GangPickup:
			gangPickup ();
			break;
		case TutorialState.FinalPlay:
			finalPlay ();
			break;
		}
	}

	/// <summary>
	/// While the gang arrow shows, the play button cannot be pressed and the play arrow is hidden
	/// in its place.
	/// </summary>
	public void activateGangArrow(bool value)
	{
		if (value) 
		{
			playButton.GetComponent<MaterialButton> ().interactable = false;
			gangSelectedArrow.SetActive (true);
			playArrow.SetActive (false);
		} 
		else 
		{
			playArrow.SetActive (true);
			playButton.GetComponent<MaterialButton> ().interactable = true;
			gangSelectedArrow.SetActive (false);
		}
	}

	public void activateSecondaryWeaponArrow(bool value)
	{
		// Hiding this arrow leaves the play arrow and the play button as they are, unlike
		// activateGangArrow(false).
		if (value) 
		{
			playButton.GetComponent<MaterialButton> ().interactable = false;
			playArrow.SetActive (false);
			gangSelectedArrow.SetActive (false);
			secondaryWeaponSelectArrow.SetActive (true);
		}
		else
		{
			secondaryWeaponSelectArrow.SetActive (false);
		}

	}

	public void Start()
	{
	}

	/// <summary>
	/// tutorialState is not reset, so the step shown first is its current value, while the first
	/// click always moves to step index 1.
	/// </summary>
	public void tutorialStart(GameData data)
	{
		isTutorial = true;
		this.data = data;
		stateChanged ();
	}

	public void tutorialClicked()
	{
		// Ignored before tutorialStart and after the last step; e.g. at index 6 (FinalPlay) it
		// does nothing.
		if (TutorialTypeNumber < numberOfTutorialTypes && isTutorial) 
		{
			TutorialTypeNumber++;
			tutorialState = (TutorialState)TutorialTypeNumber;
			stateChanged ();
		}
	}

	public void tutorialClickedAmmo()
	{
		// Same advance as tutorialClicked, but only the first call counts.
		if (TutorialTypeNumber < numberOfTutorialTypes && !ammoClicked && isTutorial) 
		{
			ammoClicked = true;
			TutorialTypeNumber++;
			tutorialState = (TutorialState)TutorialTypeNumber;
			stateChanged ();
		}
	}

	public void tutorialClickedGang()
	{
		if (TutorialTypeNumber < numberOfTutorialTypes && !gangClicked && isTutorial) 
		{
			gangClicked = true;
			TutorialTypeNumber++;
			tutorialState = (TutorialState)TutorialTypeNumber;
			stateChanged ();
		}
	}

	public void hideRedArrows()
	{
		levelPlayArrowSprite.SetActive (false);
		levelArrorSprite.SetActive (false);
	}

	public void showPlayArrow()
	{
		levelPlayArrowSprite.SetActive (true);
	}

	public void zoneCaptured()
	{
		levelCapturedBlocker.SetActive (true);
		tutorialCaptured.SetActive (true);
		topBarBlock.SetActive (true);
		// level2 cannot be clicked and is shown disabled here; newZoneSelect enables it.
		level2.GetComponent<Image> ().raycastTarget = false;
		levelSelectionTutorialPanel.gameObject.SetActive (true);
		lockSprite.SetActive (true);
		level2.setDisabled ();
	}

	public void newZoneSelect()
	{
		levelCapturedBlocker.SetActive (false);
		levelSelectBlocker.SetActive (true);
		tutorialCaptured.SetActive (false);
		tutorialZoneSelect.SetActive (true);
		level2.setEnabled ();
		lockSprite.GetComponent<Animator> ().enabled = true;
		// level1 is disabled while level2 is enabled.
		level1.isEnabled = false;
		// The selection panel stops catching clicks so they reach the level beneath it.
		levelSelectionTutorialPanel.GetComponent<Image> ().raycastTarget = false;
		levelSelectionTutorialPanel.GetComponent<Button> ().enabled = false;
		level2.gameObject.AddComponent<UIBringToFront> ();
		levelArrorSprite.SetActive (true);
	}

	public void playZone()
	{
		levelSelectBlocker.SetActive (false);
		tutorialZoneSelect.SetActive (false);
		lockSprite.SetActive (false);
		level2.GetComponent<Image> ().raycastTarget = false;
		playBlock.SetActive (true);
		levelArrorSprite.SetActive (false);
		levelPlayArrowSprite.SetActive (true);
	}

	public void prepareBriefing()
	{
		tutorialBriefing.SetActive (true);
		tutorialBriefing.AddComponent <UIBringToFront>();
		briefingTutorialPanel.SetActive (true);
		// The top bar, blocked since the first step, becomes usable again here.
		topBarBlock.SetActive (false);
	}

	public void ammoPickup()
	{
		tutorialBriefing.SetActive (false);
		tutorialAmmo.SetActive (true);
		tutorialAmmo.AddComponent <UIBringToFront>();
		ammoArrow.SetActive (true);
		briefingTutorialPanel.SetActive (false);
		briefingTutorialPanel.GetComponent<Button>().enabled = false;
		tutorialAmmoBlock.SetActive (true);
		// The pistol controls stay locked during the ammo step, and gangPickup unlocks them again.
		pistolButtonPrev.GetComponent<Button>().enabled = false;
		pistolButtonNext.GetComponent<Button>().enabled = false;
		pistolGetMore.GetComponent<Button>().enabled = false;
	}

	public void gangPickup()
	{
		tutorialAmmo.SetActive (false);
		tutorialGang.SetActive (true);
		tutorialGang.AddComponent <UIBringToFront>();
		ammoArrow.SetActive (false);
		gangArrow.SetActive (true);
		pistolGetMore.GetComponent<Button>().enabled = true;
		pistolButtonPrev.GetComponent<Button>().enabled = true;
		pistolButtonNext.GetComponent<Button>().enabled = true;
		// The gang controls are locked here; finalPlay unlocks prev and next but keeps gangMore
		// disabled.
		gangButtonNext.enabled = false;
		gangButtonPrev.enabled = false;
		gangMore.enabled = false;
		gangParent.AddComponent<UIBringToFront>();
	}

	public void finalPlay()
	{
		// The last step: the menu tutorial is not shown again.
		data.menuTutorialCompleted = true;
		tutorialGang.SetActive (false);
		tutorialPlay.SetActive (true);
		tutorialPlay.AddComponent <UIBringToFront>();
		gangArrow.SetActive (false);
		gangButtonNext.enabled = true;
		gangButtonPrev.enabled = true;
		gangMore.enabled = false;
		playButton.AddComponent <UIBringToFront>();
	}

	private void Update()
	{

	}
}
