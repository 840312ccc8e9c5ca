/*
 * Drives one character, hero or bot. It waits until the in-game logic reports Initialized, then
 * sets health, which is scaled by level for anyone but the hero. It builds the weapon set, mirrors
 * it into the controller's motor as WeaponDescription entries, and lists itself in the shared
 * destroyableObjects dictionary that damage lookups read. Hits arrive through GetDamage, which
 * lowers health, raises OnHealthChange and, at zero or below, credits kill achievements and calls
 * Die. The nested HealthBar resizes a world-space bar and turns it toward the camera through the
 * onUpdate action that Update runs each frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ThirdPersonCover;
using Service;

/// <summary>
/// Entries in destroyableObjects are added in Initialize and ImOn and removed in ImOff, so this
/// character can be found by GameObject only while it is enabled and MainInGameLogic exists.
/// </summary>
public class CharacterMain : MonoBehaviour, I_ThisObjCanGetDamage, I_GetObjectTriggerType {
	//Несериализуемые поля.
	//В этом классе всё что сериализуемое, скрываем в инспекторе
	[HideInInspector]
	public RootCharacterController cachedCharacterController;
	/// <summary>
	/// rb and ragDollPhysX are read from transform.root in Awake, not from this object.
	/// </summary>
	Rigidbody rb;
	RagDollPhysX ragDollPhysX;

	//То что задаётся в инспекторе.
	public int expForKill = 20; //используется только если типа меинхерой. Агрументация: xp in WeaponBase
	public float accuracy = 0.95f; //теоритически (сейчас нигде не используетс) должно бы скейлится с уровнем персонажа.
	[Tooltip("initial char's health mob health will be scaled by level")]
	public float InitialCharacterHealth = 100; //initial enemy mob health will be scaled by level
	[Tooltip ("рейты на выброс лута. ТОлько для врагов")]
	public float weaponDropRAte = 0.4f;
	public float moneyDropRate = 0.6f;
	[HideInInspector]
	public float maxCharacterHealth;
	//floats
	private float _characterHealth = 100;
	//bools
	public bool amIInitialized = false;
	//actions
	public Action<float, float> OnHealthChange = delegate(float t, float change) {};
	/// <summary>
	/// For the hero, Initialize adds a handler that reports the death to MainInGameLogic.
	/// </summary>
	public Action<CharacterMain> OnDieCharacterEvent = delegate (CharacterMain CharacterMain) {};
	//strings или string-based классы (weapon)
	[NonSerialized]
	public string myWaveName = string.Empty;
	[NonSerialized]
	public WeaponBase currentWeapon; //not serialized not to slow down game pause save
	[HideInInspector]
	public ThrowWeapon throwWeapon;
	//enums
	public CharacterType myType;
	public Fraction myFraction;
	public Weapon.allowedStartWeaponNames startWeapon;
	//temp
	private Action onUpdate = new Action(()=>{});
	HealthChange healthChange;

	HealthBar healthBar;

	/// <summary>
	/// A Time.time moment before which GetDamage ignores hits. The default of 0 gives no
	/// protection; SetInvulnerabilityDelay moves it six seconds ahead.
	/// </summary>
	public float invulnerabilityTime{get;protected set;}

	void Awake(){
		SetupCachedComponents();
	}
	void SetupCachedComponents(){
		//23.03.16 - I Теоритически null может быть аниматор если root == null, т.о в корной объект запихиваем компонент
		ragDollPhysX = transform.root.GetComponent<RagDollPhysX>();
		cachedCharacterController = transform.root.GetComponent<RootCharacterController>();
		rb = transform.root.GetComponent<Rigidbody>();
	}

	void Start() {
		//if i am main hero - create display ammo count refresh invoke.
		if(myType == CharacterType.MainHero){
			// Ammo display refresh for the hero runs every 0.5 s, starting 0.5 s after Start.
			InvokeRepeating("RefreshAllWeaponCountDisplay",0.5f,0.5f);
		}
		ragDollPhysX.TurnRegDoll(false);
		StartCoroutine(StartProcess());
		// The hero's view is the player's camera; a bot's is its BotViewController.
		SetupCamera();
		if(myType == CharacterType.MainHero){
			SetupMainContoller();
		}
	}

	/// <summary>
	/// Checks every 0.1 s of scaled time. If the logic becomes ready at 0.25 s, the third check, at
	/// about 0.3 s, passes and Initialize runs.
	/// </summary>
	IEnumerator StartProcess(){
		//если игрок в зaсаде, то мы от него отключаем полностью компоненты либо не вызываем и всё.
		//пока ждём вызова инитиализации столько что бы скрипт парсинга был уже готов.
		do{
			yield return new WaitForSeconds(0.1f);
		}while( MainInGameLogic.GetInstance() == null || MainInGameLogic.GetInstance().Initialized == false);
		Initialize ();
	}

	/// <summary>
	/// Each call subscribes another hero death handler and schedules another weapon setup, so
	/// repeated calls repeat those effects.
	/// </summary>
	public void Initialize(){
		amIInitialized = true;
		if(myType == CharacterType.MainHero)
			OnDieCharacterEvent += (CharacterMain) => {MainInGameLogic.GetInstance().CharacterDead(); };
		if(myType == CharacterType.MainHero)
			characterHealth = InitialCharacterHealth;
		else
			characterHealth = MainInGameLogic.GetInstance().HealthLevelMultiplier(InitialCharacterHealth);//initial enemy mob health will be scaled by level
		// maxCharacterHealth equals the starting health, after any level scaling.
		maxCharacterHealth = characterHealth;
		if(myType == CharacterType.MainHero){
			// If "DamageHUD" is absent, Find returns null and the GetComponent call throws. The
			// catch logs this, and initialization continues without the HUD.
			try{
				var indicatorManager = GameObject.Find("DamageHUD").GetComponent<bl_IndicatorManager>();
				var hudDamageManager = GameObject.Find("DamageHUD").GetComponent<bl_HudDamageManager>();
				indicatorManager.SetPlayer(this.transform);
				hudDamageManager.SetMaxHealth(characterHealth);

			}catch{
				Debug.LogError("something wrong with setup player to damageHud", true);
			}
			IngameMap.SetPlayer(this.transform, MainController.instance.GetPlayerCamera_camera().transform);

			// The hero is forced into the Friendly fraction whatever the inspector says.
			myFraction = Fraction.Friendly;
			// The weapon set is built in a callback given to Extensions.WaitTime with 0.2 and
			// TimeType.GameTime, so characterWeaponsSet is still null when Initialize returns.
			StartCoroutine( Extensions.WaitTime(GetComponent<RootCharacterController>(),0.2f, ()=>{
				//	Создание обьекта доступного герою оружия
				characterWeaponsSet = new Weapon.WeaponResourceSet();
				Dictionary<string, GameData.Weapon> GDWeaponDictionary = MainInGameLogic.GetInstance().cachedGameData.weapons;
				// Each weapon key in the cached game data becomes a resource that carries both its
				// menu name and its in-game name.
				foreach(var weapon in GDWeaponDictionary.Keys){ //перебираем названия всех оружий в Player Data
					Weapon.WeaponResource newWeaponResource = new Weapon.WeaponResource();
					newWeaponResource.menuWeaponName  = weapon;
					newWeaponResource.inGameWeaponName = DataTransferGateway.WeaponNameTransfer(weapon, DataTransferGateway.TransferDirection.MenuToGame);
					newWeaponResource.wtypeName = WeaponBase.GetTypeByMenuWeaponName(newWeaponResource.menuWeaponName);
					Weapon.Abilities stats = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(newWeaponResource.inGameWeaponName, ()=>{Debug.Log("Warning: " + newWeaponResource.wtypeName +"not found in xml conf data");});
					// Weapons with no abilities entry are left out of the set entirely.
					if(stats == null){
						newWeaponResource.isHaveAbilities = false;
						continue;
					}else{
						newWeaponResource.isHaveAbilities = true;
						newWeaponResource.isBought = GDWeaponDictionary[newWeaponResource.menuWeaponName].isBought;
						newWeaponResource.isWeaponinSlot = MainProcessLogic.instance.postBox.gameData.IsWeaponInSlot(newWeaponResource.menuWeaponName);
						// With no weapons selected, the "gun" is put in a slot so the hero still
						// has one.
						if(MainProcessLogic.instance.postBox.gameData.selectedWeapons.Count < 1 && newWeaponResource.inGameWeaponName == "gun"){
							newWeaponResource.isWeaponinSlot = true;
						}
						int weaponClipVol = stats.clipVol;
						int weaponAmmoInDictionary = Mathf.RoundToInt(GDWeaponDictionary[weapon].ammo);
						if(newWeaponResource.wtypeName != Weapon.weaponnames.throwweapon){
							// The clip is filled first and the rest goes to reserve. With clipVol
							// 12 and 30 ammo, rounds is 12 and allHavingrounds is 18; with 8 ammo,
							// rounds is 8 and the reserve is 0.
							if(weaponClipVol >= weaponAmmoInDictionary ){
								newWeaponResource.rounds = weaponAmmoInDictionary; //патронов в обойме ставим то количество патронов которое у нас есть и не обираем.
								newWeaponResource.allHavingrounds = 0;//дополнительных патронов нет.
							}else{
								newWeaponResource.rounds = weaponClipVol;
								newWeaponResource.allHavingrounds = weaponAmmoInDictionary - newWeaponResource.rounds;
							}
						}else{ //в случае если это гранаты, то патронов в обойме не предусмотренно, всё патроны - это дополнительные патроны
							// Throw weapons have no clip, so all of their ammo is held as reserve.
							newWeaponResource.rounds =0;
							newWeaponResource.allHavingrounds = weaponAmmoInDictionary;
						}
						//добавь пресет в сет
						characterWeaponsSet.Add(newWeaponResource);
					}
				}

				ReloadController reloadController = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
				Action<int, int> displayAmmoMethod = reloadController.DisplayRounds;
				string weaponName = "gun"; //if we not start mob from weapon mob spawner
				// startNPCWeapon is null when startWeapon is none, and then the "gun" is used.
				if(startNPCWeapon != null)
					weaponName = startNPCWeapon;
				// Fills the motor's Weapons array from the finished set before any weapon is
				// taken.
				TransferWeaponsToMotor();
				var resource = characterWeaponsSet.GetAmmo(weaponName);
				// If the chosen weapon cannot be used, the controller cycles to another weapon
				// instead.
				if(resource.IsWeaponCanBeUsed())
					cachedCharacterController.TakeWeapon(weaponName);
				else cachedCharacterController.CycleChangeWeapon(null);
				GetHealthChanger().Initialize(characterHealth);
				InitThrowWeapon();
			},TimeType.GameTime));
		}else{ //NPC init orc
			//здесь может быть парсинг конфиг файла. Но не во время продакш для мобилок (пока что)
			StartCoroutine( Extensions.WaitTime(GetComponent<RootCharacterController>(),0.2f, ()=>{
				// Bots get this fixed list of seven weapons, each added only if its abilities are
				// found.
				Weapon.weaponnames[] weaponPresets = {
					Weapon.weaponnames.gun,
					Weapon.weaponnames.uzi,
					Weapon.weaponnames.rifle,
					Weapon.weaponnames.m16,
					Weapon.weaponnames.ak47,
					Weapon.weaponnames.shotGun,
					Weapon.weaponnames.silencer
				};
				characterWeaponsSet = new Weapon.WeaponResourceSet();
				foreach(var x in weaponPresets){
					Weapon.WeaponResource newWeaponResource = new Weapon.WeaponResource();
					// The lookup uses the lowercased enum name, while inGameWeaponName below keeps
					// the enum text as written. WeaponMotorBornDestroy lowercases names when it
					// compares them and loads prefabs.
					string inGameWeaponName = x.ToString().ToLower();
					Weapon.Abilities stats = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(inGameWeaponName, ()=>{Debug.Log("Warning: " + newWeaponResource.wtypeName +"not found in xml conf data");});
					if(stats == null){
						newWeaponResource.isHaveAbilities = false;
					}else{
						newWeaponResource.isHaveAbilities = true;
						newWeaponResource.isWeaponinSlot = true;
						newWeaponResource.isBought = true;
						newWeaponResource.isHaveAbilities = true;
						newWeaponResource.wtypeName = x;
						newWeaponResource.inGameWeaponName = newWeaponResource.wtypeName.ToString();
						newWeaponResource.menuWeaponName = DataTransferGateway.WeaponNameTransfer(newWeaponResource.inGameWeaponName, DataTransferGateway.TransferDirection.GameToMenu);
						newWeaponResource.rounds = stats.clipVol; //патронов в обойме ставим то количество патронов которое у нас есть и не обираем.
						// Bots carry a full clip plus 550 minus the clip in reserve. A clip of 30
						// leaves 520 in reserve.
						newWeaponResource.allHavingrounds = 550 - newWeaponResource.rounds; //Unlimited ammo for all weapons, 55 but now unlimited
						//добавь пресет в сет
						characterWeaponsSet.Add(newWeaponResource);
					}
				}
				TransferWeaponsToMotor();

				string weaponName = "gun"; //if we not start mob from weapon mob spawner
				if(startNPCWeapon != null)
					weaponName = startNPCWeapon;
				// Unlike the hero, a bot takes its start weapon without a usability check.
				GetComponent<RootCharacterController>().TakeWeapon(weaponName);
				InitThrowWeapon();
				GetComponent<MobAI>().Initialize();
				GameObject markerObj = null;
				// Foes get an enemy map marker and friendlies an ally marker; Neutral gets none.
				switch(myFraction){
					case Fraction.Foe:
						markerObj = ResourceManager.instance.GetResourceItemAsObject("prefabs/markers/enemy") as GameObject;

						break;
					case Fraction.Friendly:
						markerObj = ResourceManager.instance.GetResourceItemAsObject("prefabs/markers/ally") as GameObject;
						break;
					case Fraction.Neutral:
						break;
				}
				if(markerObj != null){
					GameObject mapMarker = Instantiate(markerObj, transform.position, Quaternion.identity);
					var enemymap = mapMarker.GetComponent<EnemyNPCMapMarker>();
					enemymap.SetupMe(gameObject);
				}
			},TimeType.GameTime));
		}

		// The ContainsKey check is needed because ImOn may already have added this object while
		// enabled.
		Dictionary < GameObject, I_ThisObjCanGetDamage> dictionary = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
		if(!dictionary.ContainsKey(gameObject)){
			dictionary.Add(gameObject, this);
		} 
	}

	/// <summary>
	/// Builds one WeaponDescription per resource in the same order, so motor entry i describes
	/// weaponResources[i]. An unknown class is logged and keeps the Pistol animation.
	/// </summary>
	void TransferWeaponsToMotor(){
		int vol = characterWeaponsSet.weaponResources.Count;
		cachedCharacterController.characterMotor.Weapons = new WeaponDescription[vol];
		for(int i =0; i < vol ; i++){
			//танцы с бубном для определения анимационго класса
			WeaponAnimationType type = WeaponAnimationType.Pistol;
			WeaponBase.WeaponClassType weaponClass = WeaponBase.GetweaponAnimationClassTypeByInGameName(characterWeaponsSet.weaponResources[i].inGameWeaponName);
			switch(weaponClass){
				case WeaponBase.WeaponClassType.Gun: type = WeaponAnimationType.Pistol;break;
				case WeaponBase.WeaponClassType.Rifle: case WeaponBase.WeaponClassType.assaultRifle: type = WeaponAnimationType.Rifle;break;//Rifle
				case WeaponBase.WeaponClassType.RocketLauncher: type = WeaponAnimationType.RLauncher;break;
				case WeaponBase.WeaponClassType.Shotgun: type = WeaponAnimationType.Shotgun;break;
				case WeaponBase.WeaponClassType.Grenade: type = WeaponAnimationType.ThrowWeapon;break;
				default: Debug.LogError("Unnown type" + weaponClass); break;
			}
			cachedCharacterController.characterMotor.Weapons[i] = new WeaponDescription { AnimationType = type , inGameWeaponName = characterWeaponsSet.weaponResources[i].inGameWeaponName};
		} 
	}
	//Дана реализация может не работать при замене это объекта на префаб. См комментарии к Service.Misc.FindObjectsOfTypeMatch.
	void SetupCamera(){
		// The hero searches the scene for ThirdPersonCamera, and a bot searches its own children
		// for BotViewController. Exactly one match is required; otherwise an error is logged and
		// no Target is set.
		ThirdPersonCamera[] allCamerasInScene;
		if(myType == CharacterType.MainHero){
			allCamerasInScene = Service.MiscMethodes.FindObjectsOfTypeMatch<ThirdPersonCamera>(typeof(ThirdPersonCamera));
		}else{	
			allCamerasInScene = GetComponentsInChildren<BotViewController>();
		}
		if(allCamerasInScene.Length != 1)
			Debug.LogError("Can't find Camera, or multiply cameras on scene");
		else
			allCamerasInScene[0].Target = gameObject;
	}

	void SetupMainContoller(){
		MainController.instance.SetupPLayerController(cachedCharacterController);
	}

	/// <summary>
	/// The first assignment creates the HealthBar with that value as the bar's maximum, and later
	/// ones only resize it. The setter does not clamp; only SetHealth caps at maxCharacterHealth.
	/// </summary>
	public float characterHealth{
		get{
			return _characterHealth;
		}
		set{
			_characterHealth = value;
			if(healthBar == null){
				healthBar = new HealthBar(value, transform.Find("healthBar"), MainController.instance.GetPlayerCameraObject().transform, ref onUpdate);
			}else{
				healthBar.SetHealth(value);
			}
		}
	}
	public Weapon.WeaponResourceSet characterWeaponsSet{get;private set;} //Hold's all character weapon info

	[HideInInspector]
	public string startNPCWeapon{
		get{
			string weaponName = startWeapon.ToString();
			if(String.IsNullOrEmpty(weaponName) || startWeapon == Weapon.allowedStartWeaponNames.none)
				return null;
			return weaponName;
		}
	}

	/// <summary>
	/// MainHero takes precedence over the fraction; a fraction with no case falls through to none.
	/// </summary>
	public ObjectTriggerType GetTriggerType(){
		if(myType == CharacterType.MainHero)
			return ObjectTriggerType.MainHero;
		if(myFraction == Fraction.Friendly)
			return ObjectTriggerType.Friendly;
		if(myFraction == Fraction.Foe)
			return ObjectTriggerType.Foe;
		if(myFraction == Fraction.Neutral)
			return ObjectTriggerType.Neutral;
		return ObjectTriggerType.none;
	}

	class HealthBar{
		float maxHealth;
		public Transform healthBarObj;
		Transform child;
		public Transform cameraTransform;
		Vector3 startedPosition;

		/// <summary>
		/// When there is no "healthBar" child the constructor returns early. Every method then does
		/// nothing, and OnUpdate is never hooked into the frame action.
		/// </summary>
		public HealthBar(float _maxHealth, Transform _healthBarObj, Transform _cameraTransform, ref Action refAction){
			healthBarObj = _healthBarObj;
			if(healthBarObj == null){
				return;
			}
			cameraTransform = _cameraTransform;
			child = healthBarObj.GetChild(0);
			maxHealth = _maxHealth;
			startedPosition = healthBarObj.localPosition;
			refAction += OnUpdate;
		}

		public void SetHealth(float _newHealth){
			if(healthBarObj == null){
				return;
			}
			// The 0.05 pads the width. With maxHealth 100 and health 50, newSize is 0.55 and the
			// offset is (0.55-1)/2 = -0.225. At full health, 1.05 gives an offset clamped to 0; at
			// zero health the bar is hidden.
			float newSize = _newHealth / maxHealth + 0.05f;
			if(_newHealth<=0){
				child.transform.localScale = new Vector3(0, child.transform.localScale.y, child.transform.localScale.z);
				healthBarObj.gameObject.SetActive(false);
			}else {
				healthBarObj.gameObject.SetActive(true);
				child.transform.localScale = new Vector3(newSize, child.transform.localScale.y, child.transform.localScale.z);
			}
			float difference = Mathf.Clamp((newSize-1) / 2, -1, 0f);
			Vector3 newBarPosition = startedPosition + new Vector3(difference, 0, 0);
			child.localPosition = newBarPosition;
		}

		public void OnUpdate(){
			if(healthBarObj == null){
				return;
			}
			if(!healthBarObj.gameObject.activeSelf){
				return;
			}
			// Rotates the bar so its forward axis lies along the line from the camera to the bar.
			Vector3 direction = (healthBarObj.position - cameraTransform.position);
			Quaternion rotation = Quaternion.LookRotation(direction);
			healthBarObj.rotation = rotation;
		}
	}

	/// <summary>
	/// Enabling registers the object; disabling or destroying removes it. ImOn does nothing before
	/// MainInGameLogic exists, and Initialize registers the object later.
	/// </summary>
	public virtual void OnEnable() { ImOn();}
	public virtual void OnDisable(){ ImOff();}
	public virtual void OnDestroy(){ ImOff();}

	void Update(){
		onUpdate();
	}
	void ImOn(){
		if(MainInGameLogic.GetInstance() == null)
			return;
		var dict = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
		if(!dict.ContainsKey(this.gameObject)){
			dict.Add(this.gameObject, this);
		}	
	}
	void ImOff(){ //NullReference catched
		if(MainInGameLogic.GetInstance() != null){
			var dict = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
			if(dict.ContainsKey(this.gameObject)){
				dict.Remove(this.gameObject);
			}	
		}
	}

	/// <summary>
	/// Instantiates the throw weapon under the "mixamorig:RightHand" bone. Only the hero also wires
	/// ThrowController.DisplayRounds as the ammo display.
	/// </summary>
	public void InitThrowWeapon(){
		string weaponName = "Throwweapon";
		GameObject resourceThrowWeaponPrefab = ResourceManager.instance.GetResource("weaponprefabs/" +  weaponName).data.GetObject() as GameObject;
		GameObject rightHandObj = Extensions.SearchHierarchyForChild(transform, "mixamorig:RightHand").gameObject;
		GameObject throwweaponObj = Instantiate(resourceThrowWeaponPrefab, rightHandObj.transform,false); 
		GetComponent<CharacterMain>().throwWeapon = throwweaponObj.GetComponent<WeaponBase>() as ThrowWeapon;
		if(myType == CharacterType.MainHero){
			ThrowController throwcontroller = MainController.instance.GetController("Throw").GetComponent<ThrowController>();
			if (throwcontroller == null)
				Debug.LogError("No ThrowController in scene");
			Action<int,int> displayAmmoMethod = throwcontroller.DisplayRounds;
			throwweaponObj.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(resourceThrowWeaponPrefab.GetComponent<WeaponBase>().weaponName), throwcontroller.DisplayRounds);
		}else{
			throwweaponObj.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilities(resourceThrowWeaponPrefab.GetComponent<WeaponBase>().weaponName));
		}
	}
	 
	/// <summary>
	/// Searches under "Main" on every call. It returns null after logging when the object or the
	/// component is missing.
	/// </summary>
	HealthChange GetHealthChanger(){
		Transform hc = Extensions.SearchHierarchyForChild(GameObject.Find("Main").transform, "HealthBar");
		if(hc == null){
			Debug.LogError("No object HealthBar in hierarchy Main");
			return null;
		}
		HealthChange healthChange = hc.GetComponent<HealthChange>();
		if(healthChange == null){
			Debug.LogError("No requested component in HealthBar");
			return null;
		}
		return healthChange;
	}

	public void GetDamage(float damage, GameObject Sender, bool IsHeadshot = false)
	{	
		// A hit counts only while the controller is Idle, the invulnerability time has passed and
		// the game is in Play; otherwise nothing changes.
		if(cachedCharacterController.characterState != CharacterStates.Idle) return;
		if(Time.time<invulnerabilityTime)
			return;
		if(MainProcessLogic.instance.mainIngameLogicInstance.gameState != MainInGameLogic.GameState.Play)return;
		
		// CalculateDamage currently returns the damage unchanged.
		float takenDamage = CalculateDamage(damage);

		characterHealth -= takenDamage ;
		OnHealthChange(characterHealth, takenDamage);
		// The sender's root must be registered in destroyableObjects and hold a CharacterMain,
		// otherwise this lookup throws after health is already reduced. An explosive stands for
		// its launcher.
		Explosive explosive = Sender.GetComponent<Explosive>();
		GameObject senderRoot = (explosive != null ? explosive.launcher.gameObject : Sender).transform.root.gameObject;
		CharacterType senderType = (MainInGameLogic.GetInstance().mainvariables.destroyableObjects[senderRoot].GetScript() as CharacterMain).myType;
		if(myType == CharacterType.MainHero){
			//Hold the actual game first load damage effect
			if(MiscMethodes.IsFirstScene() && characterHealth < maxCharacterHealth / 2){
				characterHealth = (maxCharacterHealth /2);
			}
			//отображения урона на экран
			bl_DamageInfo bi = new bl_DamageInfo(damage);
			bi.Sender = Sender;
			bl_DamageDelegate.OnDamageEvent(bi);
			bl_IndicatorUtils.SetIndicator(Sender);
		}

		if(myType == CharacterType.MainHero)
			GetHealthChanger().SetHealthValue(characterHealth);

		// The kill is credited before Die, while the sender and its launcher are still read.
		if(characterHealth <= 0){
			AddKillAchievement(Sender);
			Die();
		}
		// Headshots by the hero count even when the hit does not kill.
		if(IsHeadshot && senderType == CharacterType.MainHero){
			MainInGameLogic.Achievements achievements = MainInGameLogic.GetInstance().mainAchievements;
			achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.DoHeadshots);
		}
	}

	/// <summary>
	/// Goes through SetHealth for the cap: at 80 of 100, adding 50 gives 100. There is no lower
	/// bound.
	/// </summary>
	public void AddHealth(float health){
		SetHealth(characterHealth + health);
	}

	public void SetHealth(float health){
		characterHealth = health;
		characterHealth = characterHealth > maxCharacterHealth ? maxCharacterHealth : characterHealth;
		if(myType == CharacterType.MainHero)
			GetHealthChanger().SetHealthValue(characterHealth);
	}

	/// <summary>
	/// A kill counts only when the weapon, or the launcher of an explosive, belongs to the hero. An
	/// explosive's bodyCount totals its kills, and the one-shot record is raised when that count
	/// beats it: a grenade killing its third enemy stores 3 if the record was lower.
	/// </summary>
	void AddKillAchievement(GameObject _sender){
		if(_sender == null){
			Debug.LogErrorWOPause("Damage sender is null", true);
			return;
		}

		MainInGameLogic.Achievements achievements = MainInGameLogic.GetInstance().mainAchievements;
		Explosive bullet = _sender.GetComponent<Explosive>();
		WeaponBase weaponBase;
		if(bullet == null){ //not grenade
			weaponBase = _sender.GetComponent<WeaponBase>();
		}else{
			weaponBase = bullet.launcher; //taking actual launcher from grenade to take actual ownership and types
		}
		if(weaponBase.ownerType != CharacterType.MainHero) // ignore regular MOBS.
			return;
		achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.DoKills);
		MainInGameLogic.GetInstance().AddXP( expForKill );
		if(weaponBase.GetWeaponClassType() == WeaponBase.WeaponClassType.Grenade ||
			weaponBase.GetWeaponClassType() == WeaponBase.WeaponClassType.RocketLauncher){
			achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.ExplodeEnemy);
		}
		if(weaponBase.GetOwner().GetComponent<RootCharacterController>().amIHiding){
			achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillFromHide);
		}
		if(weaponBase.GetWeaponClassType() == WeaponBase.WeaponClassType.assaultRifle){
			achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillWithMG);
		}
		if(weaponBase.GetWeaponClassType() == WeaponBase.WeaponClassType.Gun){
			achievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillWithGun);
		}
		if(bullet){
			bullet.bodyCount++;
			MainInGameLogic.WhatToDoAchievement WTDA = MainInGameLogic.WhatToDoAchievement.none; 
			if(bullet.launcher.GetWeaponClassType() == WeaponBase.WeaponClassType.RocketLauncher){
				WTDA = MainInGameLogic.WhatToDoAchievement.KillWithRLAtOneTime;
			}
			if(bullet.launcher.GetWeaponClassType() == WeaponBase.WeaponClassType.Grenade){
				WTDA = MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime;
			}
			if(WTDA == MainInGameLogic.WhatToDoAchievement.none)
				Debug.LogError("wrong explosive type", true);
			if(achievements.GetcurrentAchievementValue(WTDA) < bullet.bodyCount){
				achievements.SetcurrentAchievementValue(WTDA, bullet.bodyCount);
			}

		}
	}

	private float CalculateDamage(float damage){
		return damage;
	}

	public Fraction GetMyFraction()
	{
		return myFraction;
	}

	public CharacterType GetMyType()
	{
		return myType;
	}
	/// <summary>
	/// Aims one unit above the transform's pivot.
	/// </summary>
	public virtual Vector3 GetCenterOfMass(){
		return transform.position + Vector3.up * 1f;
	}

	/// <summary>
	/// Uses the root body unless it is kinematic; then the hips bone's body is returned instead.
	/// </summary>
	public Rigidbody GetActualRigidBody(){
		Rigidbody rigid = rb;
		if(rb == null)
			Debug.LogError("No Rb on " + base.gameObject.name, true);
		if(rb.isKinematic)
			rigid = Extensions.SearchHierarchyForChild(transform, "mixamorig:Hips").GetComponent<Rigidbody>();
		return rigid;
	
	}
	//referenc method використовувание в Npc/Player Calculate Trajectory
	public CharacterStates GetCurrentCharacterState(){
		return cachedCharacterController.GetCurrentCharacterState();
	}
	public MonoBehaviour GetScript(){
		return this;
	}

	//Just for test
	public void AddOneClipToAllWeapons(){
	}

	/// <summary>
	/// OnDieCharacterEvent fires only while the state is not Dead, but the controller's Die is
	/// called every time.
	/// </summary>
	public void Die(){
		if(cachedCharacterController.characterState != CharacterStates.Dead){
			OnDieCharacterEvent(this);
		}
		cachedCharacterController.Die();
	}

	public void OnThrowApogee()
	{
		throwWeapon.onApogee = true;
	}
	/// <summary>
	/// Only an Idle hero refreshes its displays. This method may enable the grenade control but
	/// never disables it.
	/// </summary>
	public void RefreshAllWeaponCountDisplay()
	{
		if(myType != CharacterType.MainHero || cachedCharacterController.GetCurrentCharacterState() != CharacterStates.Idle)
			return;
		if(currentWeapon != null)
			currentWeapon.AmmoShowCountRefresh();
		if(throwWeapon != null)
		{
			throwWeapon.AmmoShowCountRefresh();
			if(throwWeapon.IsWeaponReadyToShot()){
				MainController.instance.GetControllerByType(MainController.ControllerType.ThrowGrenade).SetEnabled(true);
			}
		}
	}

	/// <summary>
	/// Grants six seconds from now, measured in Time.time.
	/// </summary>
	public void SetInvulnerabilityDelay(){
		invulnerabilityTime = Time.time + 6.0f;
	}
}
