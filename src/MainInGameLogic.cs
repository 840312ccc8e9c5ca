using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level's own logic, one per level: the level's copy of the player's data, what can take
/// damage, the weapons' abilities, the targets counted in the level, and the ends of the level.
/// </summary>
public class MainInGameLogic : MonoBehaviour
{
    /// <summary>
    /// The kinds of level targets; saved with GameData, so values keep their order.
    /// </summary>
    public enum WhatToDoAchievement
    {
        none,
        DoKills,
        CompleteLevel,
        CompleteLevelLessThan20Left,
        CompleteLevelMoreThan80Left,
        CompleteLevelLessThanTime,
        DoHeadshots,
        ExplodeEnemy,
        ExplodeCars,
        KillFromHide,
        KillWithMG,
        KillWithGun,
        KillWithRLAtOneTime,
        KillWithGrenadeAtOneTime,
        KillWithCarAtOneTime,
        KillBoss
    }

    public enum GameState
    {
        Play,
        Win
    }

    public class MainVariables
    {
        public Dictionary<GameObject, I_ThisObjCanGetDamage> destroyableObjects = new Dictionary<GameObject, I_ThisObjCanGetDamage>();
        public WeaponAbilitiesSet weaponAbilitiesSet;
        /// <summary>
        /// Share of the level's enemies that are dead, in percent.
        /// </summary>
        public int progressPercent;
    }

    /// <summary>
    /// Each in-game weapon's abilities, read from Resources/WeaponAbilities.xml.
    /// </summary>
    public class WeaponAbilitiesSet
    {
        readonly Dictionary<string, Weapon.Abilities> abilities = new Dictionary<string, Weapon.Abilities>();

        public WeaponAbilitiesSet()
        {
            var serializer = new XmlSerializer(typeof(Weapon.Abilities[]), new XmlRootAttribute("WeaponAbilities"));
            var all = (Weapon.Abilities[])serializer.Deserialize(new StringReader(Resources.Load("WeaponAbilities").ToString()));
            foreach (Weapon.Abilities item in all)
                abilities[item.weaponIngameName.ToLower()] = item;
        }

        public Weapon.Abilities GetAbilities(string weaponName)
        {
            return GetAbilities(weaponName, null);
        }

        public Weapon.Abilities GetAbilities(string weaponName, Action onNotFound)
        {
            Weapon.Abilities found;
            if (weaponName != null && abilities.TryGetValue(weaponName.ToLower(), out found))
                return found;
            if (onNotFound != null)
                onNotFound();
            return null;
        }
    }

    /// <summary>
    /// What the player has done in the level, against the level's targets in GameData.
    /// </summary>
    public class Achievements
    {
        readonly Dictionary<WhatToDoAchievement, float> current = new Dictionary<WhatToDoAchievement, float>();
        readonly GameData gameData;

        public Achievements(GameData gameData)
        {
            this.gameData = gameData;
        }

        public void AddOneAchievement(WhatToDoAchievement achievement)
        {
            SetcurrentAchievementValue(achievement, GetcurrentAchievementValue(achievement) + 1);
        }

        public float GetcurrentAchievementValue(WhatToDoAchievement achievement)
        {
            float value;
            return current.TryGetValue(achievement, out value) ? value : 0f;
        }

        public void SetcurrentAchievementValue(WhatToDoAchievement achievement, float value)
        {
            current[achievement] = value;
        }

        /// <summary>
        /// The level's targets whose count has been reached.
        /// </summary>
        public WhatToDoAchievement[] CheckAchievements()
        {
            return gameData.targetAchievements.Where(t => GetcurrentAchievementValue(t.Key) >= t.Value).Select(t => t.Key).ToArray();
        }

        public WhatToDoAchievement[] GetTargetAchievements()
        {
            return gameData.targetAchievements.Keys.ToArray();
        }
    }

    static MainInGameLogic instance;
    public static Impacts impacts;

    public bool Initialized;
    public GameState gameState = GameState.Play;
    public IngameMoneyWeaponsData cachedGameData;
    public MainVariables mainvariables = new MainVariables();
    public Achievements mainAchievements;
    public LootManager lootManager = new LootManager();
    public int reviveUsedCount;

    public static MainInGameLogic GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        MainProcessLogic.instance.mainIngameLogicInstance = this;
        // The menu saved the player's choices before the level was loaded.
        MainProcessLogic.instance.postBox.gameData = new GameDataFileWork().LoadGameData();
    }

    void Start()
    {
        GameData gameData = MainProcessLogic.instance.postBox.gameData;
        cachedGameData = new IngameMoneyWeaponsData(gameData);
        mainvariables.weaponAbilitiesSet = new WeaponAbilitiesSet();
        mainAchievements = new Achievements(gameData);
        impacts = new Impacts();
        GameObject hero = FindObjectOfType<HeroStartPoint>().BornMainHero();
        hero.GetComponent<AutoFire>().enabled = gameData.autoAim;
        // The companions picked in the briefing are born in a row beside the hero.
        for (int i = 1; i <= cachedGameData.gangSelected; i++)
            Instantiate(ResourceManager.instance.GetResourceItemAsObject(Defaults.persPrefabsResourcePath + "/Companion"), hero.transform.position - hero.transform.right * 2f * i, hero.transform.rotation);
        Initialized = true;
    }

    public InGameMenuElementsLogic GetIngameMenuElementsLogic()
    {
        return MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>();
    }

    public void AddXP(int xp)
    {
        cachedGameData.XPFromLevel += xp;
        MainProcessLogic.instance.postBox.gameData.xp.addXp(xp);
    }

    /// <summary>
    /// Enemy health grows with the difficulty (x0.75, x1, x1.5) and by a tenth for each level after
    /// the first.
    /// </summary>
    public float HealthLevelMultiplier(float health)
    {
        float[] byDifficulty = { 0.75f, 1f, 1.5f };
        int difficulty = Mathf.Clamp(MainProcessLogic.instance.postBox.gameData.getDifficultyLevel(), 0, byDifficulty.Length - 1);
        return health * byDifficulty[difficulty] * (1f + 0.1f * LevelOrder());
    }

    /// <summary>
    /// The loaded level's place in play order, 0 for the first level.
    /// </summary>
    static int LevelOrder()
    {
        string levelKey = DataTransferGateway.GetGameDataLevelNameByLoadedSceneName(SceneManager.GetActiveScene().name);
        return levelKey != null ? Mathf.Max(0, int.Parse(levelKey.Substring("level".Length)) - 1) : 0;
    }

    public float ReturnSQRDistanceFromPlayer(Vector3 position)
    {
        GameObject player = MainController.instance != null ? MainController.instance.GetPlayer() : null;
        return player != null ? (position - player.transform.position).sqrMagnitude : float.MaxValue;
    }

    /// <summary>
    /// The hero died: the death panel opens.
    /// </summary>
    public void CharacterDead()
    {
        OpenPanel("gui/panels/deadpanel");
    }

    /// <summary>
    /// The level is won: it counts as completed, with the hero's health left, and the
    /// level-complete panel opens.
    /// </summary>
    public void AllEnemiesDead()
    {
        if (gameState == GameState.Win)
            return;
        gameState = GameState.Win;
        mainAchievements.AddOneAchievement(WhatToDoAchievement.CompleteLevel);
        GameObject player = MainController.instance != null ? MainController.instance.GetPlayer() : null;
        CharacterMain hero = player != null ? player.GetComponent<CharacterMain>() : null;
        if (hero != null)
        {
            float healthLeft = hero.characterHealth / hero.maxCharacterHealth;
            if (healthLeft < 0.2f)
                mainAchievements.AddOneAchievement(WhatToDoAchievement.CompleteLevelLessThan20Left);
            if (healthLeft > 0.8f)
                mainAchievements.AddOneAchievement(WhatToDoAchievement.CompleteLevelMoreThan80Left);
        }
        OpenPanel("gui/panels/levelcompletepanel");
    }

    void OpenPanel(string resource)
    {
        GameObject prefab = ResourceManager.instance.GetResourceItemAsObject(resource) as GameObject;
        Instantiate(prefab, MainProcessLogic.GetMainInGameCanvas(), false);
    }
}
