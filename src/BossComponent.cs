using UnityEngine;

public class BossComponent : MonoBehaviour {
	CharacterMain bossCharacterMain;

	public GameObject panel;
	BossInfoPanel bossInfoPanel;

	// Use this for initialization
	void Start () {
		// Start runs after every Awake, so the CharacterMain on this object exists by now;
		// InstantiatePanel reads its InitialCharacterHealth and subscribes to its events.
		bossCharacterMain = GetComponent<CharacterMain>();
		ShowMessage();
		InstantiatePanel();
	}

	void OnDisable(){
		// Assumes Start already ran and created the panel; disabling before Start leaves
		// bossInfoPanel null and this unsubscribe throws.
		bossCharacterMain.OnHealthChange -= bossInfoPanel.SetHealth;
	}
	
	// Update is called once per frame
	void Update () {
	}

	//---- PRIVATE SECTION ---- 

	void ShowMessage(){
		OnScreenMessager.MessageToScreen(Localization.value("boss appears", string.Empty), OnScreenMessager.MesswindowType.popup, 4f);
	}

	void InstantiatePanel(){
		GameObject bossPanelPrefab = ResourceManager.instance.GetResourceItemAsObject("gui/panels/bossinfopanel") as GameObject;
		Transform root = MainProcessLogic.GetMainInGameCanvas();
		panel = (GameObject) Instantiate(bossPanelPrefab, root);
		panel.transform.SetParent(root);
		bossInfoPanel = panel.GetComponent<BossInfoPanel>();
		// The panel is sized from the initial health scaled by level, as Initialize scales the
		// boss's own health.
		bossInfoPanel.Init(MainInGameLogic.GetInstance().HealthLevelMultiplier(bossCharacterMain.InitialCharacterHealth), Localization.value("boss name", string.Empty));
		bossCharacterMain.OnHealthChange += bossInfoPanel.SetHealth;
		bossCharacterMain.OnDieCharacterEvent += OnDie;
	}

	/// <summary>
	/// The panel is removed on death only, and the boss's end is told; the health subscription is
	/// dropped later in OnDisable.
	/// </summary>
	void OnDie(CharacterMain _characterMain){
		Destroy(panel);
		EventManager.Instance.OnBossEnd();
	}
}
