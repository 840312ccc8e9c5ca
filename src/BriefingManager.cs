/*
 * Drives the pre-mission briefing screen. There the player picks one weapon for each of the
 * secondary, main and special slots, chooses how many gang members and grenades to take, and tops
 * up stock with soft or hard currency or by watching an ad. initialize must run before Start,
 * since Start and every view refresh read the GameData it fetches from the presenter. Selection
 * counters and owned amounts live in local fields and are copied into GameData, which the
 * presenter saves after most changes. Ad rewards arrive later through the Appodeal listener
 * callbacks, so the chosen reward kind is kept in a field until adWatched runs.
 */
using System.Collections.Generic;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.UI;

public class BriefingManager : MonoBehaviour, IInterstitialAdListener, INonSkippableVideoAdListener
{

	private IMainMenuView view;
	private IMainMenuPresenter presenter;
	public MarketView market;

	private GameData gameData;

	public Color32 weaponAvailableColor,weaponUnavailiableColor;
	private WeaponObject[] weapons;

	public GameObject secondaryBuyButton,mainBuyButton,specialBuyButton;
	public Text softMoneyAmount, hardMoneyAmount,ammoAmountModalWindow,ammoCostModalWindow;
	public Image secondaryWaeaponSlot,mainWaeaponSlot,specialWaeaponSlot;
	/// <summary>
	/// Indices into the three weapon arrays for the slot currently shown. They start at 0, and the
	/// slot-pressed handlers keep them within each array's bounds by wrapping.
	/// </summary>
	private int secondaryWeaponSelected, mainWeaponSelected, specialWeaponSelected;
	public WeaponObject[] secondaryWeaponArray, mainWeaponArray,specialWeaponArray;
	public Text secondaryWeaponAmmo,mainWeaponAmmo,specialWeaponAmmo;

	public int gangIncreaseAmount;
	public int gangCostSoft;
	public int gangCostHard;
	public int grenadeIncreaseAmount;
	public int grenadeCostSoft;
	public int grenadeCostHard;

	/// <summary>
	/// Slot name ("secondary", "main" or "special") remembered between purchaseAmmoAds and the ad
	/// callback, so adWatched knows which weapon gets the ammo.
	/// </summary>
	private string ammoAdType;

	public GameObject secondaryWeaponLock;
	public GameObject mainWeaponLock;
	public GameObject specialWeaponLock;

	public GameObject secondaryWeaponAmmoWindow;
	public GameObject mainWeaponAmmoWindow;
	public GameObject specialWeaponAmmoWindow;

	public Text gangAmountLabel;
	public Text grenadesAmountLabel;

	/// <summary>
	/// Owned totals, copied from GameData in initialize and written back after each purchase or ad
	/// reward.
	/// </summary>
	private int gangAmount;
	private int grenadeAmount;


	/// <summary>
	/// How many of the owned gang members and grenades are taken into the mission. The plus buttons
	/// stay enabled only while these are below gangAmountMax or grenadeAmountMax and below the
	/// owned amount.
	/// </summary>
	private int gangSelected;
	private int grenadeSelected;

	/// <summary>
	/// The first pair limits how many can be taken per mission. The Overall pair limits how many
	/// can be owned, and reaching it disables the get-more buttons.
	/// </summary>
	public int gangAmountMax = 6;
	public int grenadeAmountMax = 15;
	public int gangAmountMaxOverall = 100;
	public int grenadeAmountMaxOverall = 100;

	public Button getMoreGang, getMoreGrenades, getMoreSecondaryWeaponAmmo,getMoreMainWeaponAmmo,getMoreSpecialWeaponAmmo;
	public Button gangMinus,gangPlus,grenadeMinus,grenadePlus;

	private AdPurchaseType adPurchaseType;
	public enum AdPurchaseType{ammo,grenades,gang};

	/// <summary>
	/// Amounts granted by an ad reward. A currency purchase adds gangIncreaseAmount or
	/// grenadeIncreaseAmount instead, so the two routes can give different amounts.
	/// </summary>
	public int grenadesBuyAmount;
	public int gangBuyAmount;
	public int ammoBuyAmount;

	public BuyGangModalWindow gangBuyModalWindow;
	public BuyGrenadesModalWindow grenadesBuyModalWindow;
	public BuyAmmoModalWindow ammoModalWindow;

	private UnityAction gangSoftPurchaseAction, gangHardPurchaseAction,ammoSoftPurchaseAction,
	ammoHardPurchaseAction,grenadeSoftPurchaseAction,grenadeHardPurchaseAction;

	public Text gangBuyAmountLabel;
	public Text grenadeBuyAmountLabel;
	private string purchaseGangType,purchaseAmmoType,purchaseGrenadeType;
	public GameObject playButton;

	/// <summary>
	/// Set by ammoModalWindowActivate and read by purchaseAmmoSoft, so the modal must be opened
	/// before its buy action can run.
	/// </summary>
	private WeaponObject selectedWeapon;
	public MenuTutorialView tutorial;
	/// <summary>
	/// Stores the view and presenter and takes the owned grenade and gang counts from the
	/// presenter's GameData. Start depends on gameData being set here.
	/// </summary>
	public void initialize(IMainMenuView view,IMainMenuPresenter presenter){
		this.view = view;
		this.presenter = presenter;
		gameData = presenter.getGameData ();

		grenadeAmount = gameData.grenadeAmount;
		gangAmount = gameData.gangAmount;
	}


	// Use this for initialization
	void Start () {
		// Runs before weapons is assigned, which works because the view refresh does not read it.
		// saveAmmo does read it, so saveAmmo is only usable after the next line.
		updateView ();

		weapons = market.weaponObjects;

		saveSelectedWeapons();
		// Each briefing starts with nothing taken, even if GameData held a selection from a
		// previous visit.
		gameData.gangSelected = 0;
		gameData.grenadeSelected = 0;
		saveData ();

		// In the tutorial every owned gang member is preselected for the guided play step, and
		// showGangSlot updates the buttons and label for that count.
		if (tutorial.isTutorial) {
			gangSelected = gameData.gangAmount;
			showGangSlot ();
			gameData.gangSelected = gangSelected;
			saveData ();
		}
	}

	/// <summary>
	/// Checked every frame, so the play button and tutorial arrows follow slot and purchase changes
	/// without each handler updating them.
	/// </summary>
	void Update(){
		playButtonCheck ();
	}

	public void setMoneyAmounts(){
		if (softMoneyAmount != null && hardMoneyAmount != null) {
			softMoneyAmount.text = gameData.getSoftMoneyAmount ().ToString ();
			hardMoneyAmount.text = gameData.getHardMoneyAmount ().ToString ();
		}
	}

	public void updateView(){
		setMoneyAmounts ();
		showSecondaryWeaponSlot ();
		showMainWeaponSlot ();
		showSpecialWeaponSlot ();
		showGrenadeSlot ();
		showGangSlot ();
	}

	private void playButtonCheck(){
		// During the tutorial's final play step the play button is left as it is. Arrows point the
		// player first to a bought secondary weapon, then to taking at least two gang members.
		if (tutorial.isTutorial && tutorial.tutorialState == MenuTutorialView.TutorialState.FinalPlay) {
			if (!secondaryWeaponLock.active) {
				if (gameData.gangSelected >= 2) {
					tutorial.activateGangArrow (false);
				} else {
					tutorial.activateGangArrow (true);
				}
				tutorial.activateSecondaryWeaponArrow (false);
			} else {
				tutorial.activateSecondaryWeaponArrow (true);
			}
		} else {
			// Outside that step the play button is hidden and made non-interactive only when all
			// three slots show locked weapons, so at least one bought weapon is needed to start.
			if (mainWeaponLock.active && secondaryWeaponLock.active && specialWeaponLock.active) {
				playButton.SetActive (false);
				playButton.GetComponent<MaterialButton> ().interactable = false;
			} else {
				playButton.SetActive (true);
				playButton.GetComponent<MaterialButton> ().interactable = true;
			}
		}
	}

	/// <summary>
	/// Rebuilds the selected weapon names from scratch, in secondary, main, special order, using
	/// only the bought weapons shown in the three slots. The list can hold zero to three names and
	/// is saved right away.
	/// </summary>
	public void saveSelectedWeapons(){
		WeaponObject secondaryWeapon = secondaryWeaponArray[secondaryWeaponSelected];
		WeaponObject mainWeapon = mainWeaponArray [mainWeaponSelected];
		WeaponObject specialWeapon = specialWeaponArray[specialWeaponSelected];

		gameData.selectedWeapons = new List<string>();
		if (secondaryWeapon.bought) {
			gameData.selectedWeapons.Add (secondaryWeapon.weaponName);
		}
		if (mainWeapon.bought) {
			gameData.selectedWeapons.Add (mainWeapon.weaponName);
		}
		if (specialWeapon.bought) {
			gameData.selectedWeapons.Add (specialWeapon.weaponName);
		}
		saveData ();
	}



	/// <summary>
	/// For a bought weapon this opens the ammo purchase window; otherwise it sends the player to
	/// the market with that weapon. A type other than the three slot names leaves a fresh
	/// WeaponObject in place.
	/// </summary>
	public void showWeaponDetails(string type){
		WeaponObject weapon = new WeaponObject ();
		if (type == "secondary") {
			weapon = secondaryWeaponArray [secondaryWeaponSelected];
		}
		if (type == "main") {
			weapon = mainWeaponArray [mainWeaponSelected];
		}
		if (type == "special") {
			weapon = specialWeaponArray [specialWeaponSelected];
		}


		if (weapon.bought) {
			
			ammoModalWindowActivate (weapon);
		} else {
			view.marketFromBriefingPressed(weapon);
		}
	}

	public void showGrenadeSlot(){
		// Plus stays enabled only while the selection is below both the per-mission cap and the
		// owned amount. For example, with a cap of 15, 3 owned and 3 selected, it is disabled.
		if (grenadeSelected < grenadeAmountMax && grenadeSelected < grenadeAmount) {
			grenadePlus.interactable = true;
		} else {
			grenadePlus.interactable = false;
		}
		if (grenadeSelected > 0) {
			grenadeMinus.interactable = true;
		} else {
			grenadeMinus.interactable = false;
		}
		// Get-more is disabled once the owned total reaches grenadeAmountMaxOverall, and the label
		// below reads selected/owned, such as 2/5.
		if (grenadeAmount < grenadeAmountMaxOverall) {
			getMoreGrenades.interactable = true;
		} else {
			getMoreGrenades.interactable = false;
		}
		grenadesAmountLabel.text = grenadeSelected.ToString()+"/"+grenadeAmount.ToString();
	}



	private void gangModalWindowActivate(){
		gangBuyAmountLabel.text = ": "+gangAmount.ToString();
		bool softMoneyCheck, hardMoneyCheck;
		gangSoftPurchaseAction = new UnityAction (purchaseGangSoft);
		gangHardPurchaseAction = new UnityAction (purchaseGangHard);

		// The flags tell the modal which currency buttons the player can afford. Both actions are
		// rebuilt each time the window opens.
		if (gameData.getSoftMoneyAmount() >= gangCostSoft) {
			softMoneyCheck = true;
		} else {
			softMoneyCheck = false;
		}

		if (gameData.getHardMoneyAmount() >= gangCostHard) {
			hardMoneyCheck = true;
		} else {
			hardMoneyCheck = false;
		}
		gangBuyModalWindow.choice3ButtonsCheck (gangSoftPurchaseAction, gangHardPurchaseAction,closePurchaseWindow,softMoneyCheck,hardMoneyCheck);
	}

	private void grenadeModalWindowActivate(){
		grenadeBuyAmountLabel.text = ": "+ grenadeAmount.ToString();
		bool softMoneyCheck;
		grenadeSoftPurchaseAction = new UnityAction (purchaseGrenadeSoft);
		if (gameData.getSoftMoneyAmount() >= grenadeCostSoft) {
			softMoneyCheck = true;
		} else {
			softMoneyCheck = false;
		}
		grenadesBuyModalWindow.choice2ButtonsCheck (grenadeSoftPurchaseAction, closePurchaseWindow,softMoneyCheck);
	}

	/// <summary>
	/// Remembers the weapon for the later purchaseAmmoSoft callback. It shows the weapon's ammo
	/// cost and current ammo, then asks the modal to enable or disable the soft-currency buy
	/// button.
	/// </summary>
	private void ammoModalWindowActivate(WeaponObject weapon){
		selectedWeapon = weapon;
		bool softMoneyCheck;
		ammoSoftPurchaseAction = new UnityAction (purchaseAmmoSoft);
		if (gameData.getSoftMoneyAmount() >= selectedWeapon.ammoCostAmount) {
			softMoneyCheck = true;
		} else {
			softMoneyCheck = false;
		}
		ammoCostModalWindow.text = selectedWeapon.ammoCostAmount.ToString();
		ammoAmountModalWindow.text = selectedWeapon.ammo.ToString ();
		ammoAmountModalWindow.text = weapon.ammo.ToString ();
		ammoModalWindow.choice2ButtonsCheck (ammoSoftPurchaseAction, closePurchaseWindow,softMoneyCheck);
	}

	public void buyGangPressed(){
		gangModalWindowActivate ();
	}

	public void buyGrenadePressed(){
		grenadeModalWindowActivate ();
	}


	//SOFT PURCHASE AND BUY THINGS
	private void purchaseGrenadeSoft(){
		// Passes the positive cost to changeSoftMoneyValue, then grants grenadeIncreaseAmount
		// through changeGrenadesAmount, which also saves and plays the sound.
		gameData.changeSoftMoneyValue (grenadeCostSoft);
		changeGrenadesAmount ();
		updateView ();
	}

	private void changeGrenadesAmount(){
		grenadeAmount = grenadeAmount + grenadeIncreaseAmount;
		gameData.grenadeAmount = grenadeAmount;
		gameData.setGrenadesAmount ();
		presenter.saveGameData (gameData);
		view.playSound (MainMenuView.SoundType.BuyGrenade);
	}

	private void purchaseAmmoSoft(){
		// Adds the weapon's own ammoIncreaseAmount and passes its ammoCostAmount to the money
		// change. saveAmmo then copies the ammo counts into GameData before saving.
		selectedWeapon.ammo = selectedWeapon.ammo + selectedWeapon.ammoIncreaseAmount;
		gameData.changeSoftMoneyValue (selectedWeapon.ammoCostAmount);
		saveAmmo ();
		presenter.saveGameData (gameData);
		updateView ();
		view.playSound (MainMenuView.SoundType.BuyAmmo);
	}

	private void purchaseGangSoft(){
		Debug.Log ("soft purchase");
		gangAmount = gangAmount + gangIncreaseAmount;
		gameData.gangAmount = gangAmount;
		gameData.changeSoftMoneyValue (gangCostSoft);
		presenter.saveGameData (gameData);
		updateView ();
	}

	private void purchaseGangHard(){
		Debug.Log ("hard purchase");
		gangAmount = gangAmount + gangIncreaseAmount;
		gameData.gangAmount = gangAmount;
		gameData.changeHardMoneyValue (gangCostHard);
		presenter.saveGameData (gameData);
		updateView ();
	}

	private void closePurchaseWindow(){
		Debug.Log ("closed");
	
	}

	public void grenadeAmountChanged(string type){

		// Only "plus" and "minus" change the count, and nothing clamps it here; the bounds come
		// from showGrenadeSlot disabling the buttons at the limits. Any other value still
		// refreshes and saves.
		if (type == "plus") {
			grenadeSelected = grenadeSelected + 1;
		}
		if (type == "minus") {
			grenadeSelected = grenadeSelected - 1;
		}

		showGrenadeSlot ();
		gameData.grenadeSelected = grenadeSelected;
		gameData.setGrenadesAmount ();
		saveData ();
	}

	public void showGangSlot(){
		// Same rules as showGrenadeSlot, but this one also writes gangSelected into GameData, so a
		// view refresh alone updates the stored selection.
		if (gangSelected < gangAmountMax && gangSelected < gangAmount) {
			gangPlus.interactable = true;
		} else {
			gangPlus.interactable = false;
		}
		if (gangSelected > 0) {
			gangMinus.interactable = true;
		} else {
			gangMinus.interactable = false;
		}
		if (gangAmount < gangAmountMaxOverall) {
			getMoreGang.interactable = true;
		} else {
			getMoreGang.interactable = false;
		}
		gameData.gangSelected = gangSelected;
		gangAmountLabel.text = gangSelected.ToString()+"/"+gangAmount.ToString();
	}

	public void gangAmountChanged(string type){

		if (type == "plus") {
			gangSelected = gangSelected+1;
		}
		if (type == "minus") {
			gangSelected = gangSelected-1;
		}

		showGangSlot ();
		gameData.gangSelected = gangSelected;
		saveData ();
	}


	public void purchaseGrenades(){
		// Remembers the reward kind, registers this object for both video and interstitial
		// callbacks, and starts a non-skippable video. The result of show is ignored, and the
		// reward comes only through the callbacks.
		adPurchaseType = AdPurchaseType.grenades;
		Appodeal.setNonSkippableVideoCallbacks (this);
		Appodeal.setInterstitialCallbacks (this);
		if (Appodeal.show (Appodeal.NON_SKIPPABLE_VIDEO)) {
		}
	}

	public void purchaseGang(){
		adPurchaseType = AdPurchaseType.gang;
		Appodeal.setNonSkippableVideoCallbacks (this);
		Appodeal.setInterstitialCallbacks (this);
		if (Appodeal.show (Appodeal.NON_SKIPPABLE_VIDEO)) {
		}
	}

	public void purchaseAmmoAds(string type)
	{
		adPurchaseType = AdPurchaseType.ammo;
		ammoAdType = type;
		Appodeal.setNonSkippableVideoCallbacks (this);
		Appodeal.setInterstitialCallbacks (this);
		if (Appodeal.show (Appodeal.NON_SKIPPABLE_VIDEO)) {
		}
	}

	/// <summary>
	/// Grants the reward chosen by the last purchase call. Ammo goes to the weapon in the slot
	/// named by ammoAdType; an unmatched name leaves a fresh local WeaponObject as the target.
	/// </summary>
	private void adWatched(){
		if (adPurchaseType == AdPurchaseType.ammo) {
			WeaponObject weapon = new WeaponObject();
			if (ammoAdType == "secondary") {
				weapon = secondaryWeaponArray [secondaryWeaponSelected];
			}
			if (ammoAdType == "main") {
				weapon = mainWeaponArray [mainWeaponSelected];
			}
			if (ammoAdType == "special") {
				weapon = specialWeaponArray [specialWeaponSelected];
			}
			weapon.ammo += weapon.ammoIncreaseAmount;
			saveAmmo ();
			presenter.saveGameData (gameData);
			updateView ();
		}
		if (adPurchaseType == AdPurchaseType.gang) {
			// Adds gangBuyAmount to the owned total and refreshes the buttons and label before the
			// new total is saved.
			gangAmount = gangAmount + gangBuyAmount;
			showGangSlot ();
			// Save gang amount;
			gameData.gangAmount = gangAmount;
			saveData ();
		}
		if (adPurchaseType == AdPurchaseType.grenades) {
			grenadeAmount = grenadeAmount + grenadesBuyAmount;
			showGrenadeSlot ();
			// Save grenade amount;
			gameData.grenadeAmount = grenadeAmount;
			saveData ();
		}

	}

	/// <summary>
	/// Adds the weapon's ammoIncreaseAmount to the weapon in the named slot without charging any
	/// currency, then refreshes that slot and saves all ammo.
	/// </summary>
	public void purchaseWeapon(string type){
		if (type == "secondary") {
			WeaponObject weapon = secondaryWeaponArray [secondaryWeaponSelected];
			weapon.ammo = weapon.ammo + weapon.ammoIncreaseAmount;
			showSecondaryWeaponSlot ();
		}
		if (type == "main") {
			
			WeaponObject weapon = mainWeaponArray [mainWeaponSelected];
			weapon.ammo = weapon.ammo + weapon.ammoIncreaseAmount;
			showMainWeaponSlot ();
		}
		if (type == "special") {
			
			WeaponObject weapon = specialWeaponArray [specialWeaponSelected];
			weapon.ammo = weapon.ammo + weapon.ammoIncreaseAmount;
			showSpecialWeaponSlot ();
		}

		saveAmmo ();
		saveData ();
	}

	private void saveAmmo(){
		// Maps fixed positions of the market's weaponObjects array to GameData weapon keys. That
		// array needs at least nine entries in this order, and weapons must already be set by
		// Start.
		gameData.weapons["pistol"].ammo = weapons [0].ammo;
		gameData.weapons["silencer"].ammo = weapons [1].ammo;
		gameData.weapons["uzi"].ammo = weapons [2].ammo;
		gameData.weapons["tes9"].ammo = weapons [3].ammo;
		gameData.weapons["m16"].ammo = weapons [4].ammo;
		gameData.weapons["ak47"].ammo = weapons [5].ammo;
		gameData.weapons["rifle"].ammo = weapons [6].ammo;
		gameData.weapons["shotgun"].ammo = weapons [7].ammo;
		// Grenade ammo is the number taken into the mission, grenadeSelected, not the owned
		// grenadeAmount.
		gameData.weapons ["grenade"].ammo = grenadeSelected;
		gameData.weapons["rocket"].ammo = weapons [8].ammo;
	}

	private void saveData(){
		presenter.saveGameData (gameData);
	}

	//SLOT STUFF
	private void showSecondaryWeaponSlot(){
		// A bought weapon shows its ammo and its get-more button, with no lock. Otherwise the slot
		// is tinted with the unavailable color and locked, which playButtonCheck reads. The sprite
		// is set in both cases.
		WeaponObject weapon = secondaryWeaponArray [secondaryWeaponSelected];
		if (weapon.bought) {
			secondaryWaeaponSlot.GetComponent<Image> ().color = weaponAvailableColor;
			getMoreSecondaryWeaponAmmo.gameObject.SetActive (true);
			secondaryWeaponLock.SetActive (false);
			secondaryWeaponAmmoWindow.SetActive (true);
			secondaryWeaponAmmo.text = weapon.ammo.ToString ();
			secondaryWaeaponSlot.sprite = weapon.briefingTexture;
		} else {
			secondaryWaeaponSlot.GetComponent<Image> ().color = weaponUnavailiableColor;
			getMoreSecondaryWeaponAmmo.gameObject.SetActive (false);
			secondaryWeaponLock.SetActive (true);
			secondaryWeaponAmmoWindow.SetActive (false);
			secondaryWaeaponSlot.sprite = weapon.briefingTexture;
		}
	}

	private void showMainWeaponSlot(){
		WeaponObject weapon = mainWeaponArray [mainWeaponSelected];
		if (weapon.bought) {
			mainWaeaponSlot.GetComponent<Image> ().color = weaponAvailableColor;
			getMoreMainWeaponAmmo.gameObject.SetActive (true);
			mainWeaponLock.SetActive (false);
			mainWeaponAmmoWindow.SetActive (true);
			mainWeaponAmmo.text = weapon.ammo.ToString ();
			mainWaeaponSlot.sprite = weapon.briefingTexture;
		} else {
			mainWaeaponSlot.GetComponent<Image> ().color = weaponUnavailiableColor;
			getMoreMainWeaponAmmo.gameObject.SetActive (false);
			mainWeaponLock.SetActive (true);
			mainWeaponAmmoWindow.SetActive (false);
			mainWaeaponSlot.sprite = weapon.briefingTexture;
			
		}
	}
	private void showSpecialWeaponSlot(){
		WeaponObject weapon = specialWeaponArray [specialWeaponSelected];
		if (weapon.bought) {
			specialWaeaponSlot.GetComponent<Image> ().color = weaponAvailableColor;
			getMoreSpecialWeaponAmmo.gameObject.SetActive (true);
			specialWeaponLock.SetActive (false);
			specialWeaponAmmoWindow.SetActive (true);
			specialWeaponAmmo.text = weapon.ammo.ToString ();
			specialWaeaponSlot.sprite = weapon.briefingTexture;
		} else {
			specialWaeaponSlot.GetComponent<Image> ().color = weaponUnavailiableColor;
			getMoreSpecialWeaponAmmo.gameObject.SetActive (false);
			specialWeaponLock.SetActive (true);
			specialWeaponAmmoWindow.SetActive (false);
			specialWaeaponSlot.sprite = weapon.briefingTexture;
			
		}
	}

	public void secondaryWeaponSlotPressed(string value){
		// Cycles with wraparound: with three weapons, "next" from index 2 gives 0 and "prev" from
		// 0 gives 2.
		if (value == "next") {
			if (secondaryWeaponSelected < secondaryWeaponArray.Length - 1) {
				secondaryWeaponSelected ++;
			} else {
				secondaryWeaponSelected = 0;
			}
		}
		if (value == "prev") {
			if (secondaryWeaponSelected > 0) {
				secondaryWeaponSelected --;
			} else {
				secondaryWeaponSelected = secondaryWeaponArray.Length - 1;
			}
		}
		showSecondaryWeaponSlot ();
		// Persists the new slot choice at once so GameData's selected weapons follow the visible
		// slots.
		saveSelectedWeapons ();
	}

	public void mainWeaponSlotPressed(string value){
		if (value == "next") {
			if (mainWeaponSelected < mainWeaponArray.Length - 1) {
				mainWeaponSelected ++;
			} else {
				mainWeaponSelected = 0;
			}
		}
		if (value == "prev") {
			if (mainWeaponSelected > 0) {
				mainWeaponSelected--;
			} else {
				mainWeaponSelected = mainWeaponArray.Length - 1;
			}
		}
		showMainWeaponSlot ();
		saveSelectedWeapons ();
	}

	public void specialWeaponSlotPressed(string value){
		if (value == "next") {
			if (specialWeaponSelected < specialWeaponArray.Length - 1) {
				specialWeaponSelected ++;
			} else {
				specialWeaponSelected = 0;
			}
		}
		if (value == "prev") {
			if (specialWeaponSelected > 0) {
				specialWeaponSelected--;
			} else {
				specialWeaponSelected = specialWeaponArray.Length - 1;
			}
		}
		showSpecialWeaponSlot ();
		saveSelectedWeapons ();
	}

	public void onInterstitialLoaded()
	{
	}

	public void onInterstitialFailedToLoad()
	{
	}

	public void onInterstitialShown()
	{
		// An interstitial is only the fallback when the video fails to load. Its reward is granted
		// as soon as it is shown rather than when it is closed.
		adWatched ();
	}

	public void onInterstitialClosed()
	{
	}

	public void onInterstitialClicked()
	{
	}

	public void onNonSkippableVideoLoaded()
	{
	}

	public void onNonSkippableVideoFailedToLoad()
	{
		// Falls back to an interstitial. Since both callback sets were registered, that ad can
		// still grant the reward through onInterstitialShown.
		Appodeal.show(Appodeal.INTERSTITIAL);
	}

	public void onNonSkippableVideoShown()
	{
	}

	public void onNonSkippableVideoFinished()
	{
		// The video path grants the reward only when the video finishes.
		adWatched ();
	}

	public void onNonSkippableVideoClosed()
	{
	}
}
