/*
 * Holds one player's saved progress and settings: experience with level thresholds, energy,
 * currencies, audio and graphics options, owned weapons, unlocked levels and the current
 * achievement targets. resetToDefaults builds the starting state for a new player,
 * restoreDefaultSettings puts back only the option fields, and DebugValueSet swaps in a large
 * money and weapon set. Private settings are read through getters and written through setters,
 * except shadows, which are toggled. Achievement targets live in four dictionaries keyed by the
 * same achievement type, which AddTargetAchievement fills together, ClearAchievements empties
 * together and GetAchievement reads back as one packet.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameData
{
    #region Fields
    [HideInInspector] public int version = 1051;
    /// <summary>
    /// Each of the three reset methods sets this to true.
    /// </summary>
    public bool created = false;
    public bool adDisabled = false;

    /// <summary>
    /// Tracks a single running experience total and derives the level from the thresholds on every
    /// query; level 1 starts at 0 and level 15, the highest, at 6000.
    /// </summary>
    [System.Serializable]
    public class XP
    {
        int currentXp = new int();
		/// <summary>
		/// Ascending thresholds: entry i is the experience at which level i+1 begins, so the 15
		/// entries give levels 1 to 15.
		/// </summary>
		private int[] xpTargets = new int[] { 0, 50, 200, 390, 600, 870, 1200, 1580, 2010, 2500, 3060, 3670, 4370, 5000, 6000 };

        public XP()
        {
        }

        public XP(int startingXp)
        {
            setXp(startingXp);
        }

        public int getCurrentXp() { return currentXp; }
        /// <summary>
        /// Threshold of the next level: at level 2 it returns xpTargets[2] = 200; at the top level
        /// 15 the index is clamped to 14, returning 6000.
        /// </summary>
        public int getCurrentXpReq() { return xpTargets[Mathf.Min(getCurrentLevel(), xpTargets.Length - 1)];}

        public int getCurrentLevel()
        {
            // Finds the i where currentXp lies in [xpTargets[i], xpTargets[i+1]) and returns i+1.
            // Example: 120 lies between 50 and 200, so i is 1 and the level is 2.
            for (int i = 0; i < xpTargets.Length-1; ++i)
            {
                if (currentXp == xpTargets[i] || (currentXp > xpTargets[i] && currentXp < xpTargets[i + 1])) { return i+1; }
            }
            // Reached when no range matched, for example at 6000 or more, giving level 15, the
            // array length.
            return xpTargets.Length;
        }

        public float getPercentInToLevel()
        {
            int lvl = getCurrentLevel();
            // At the top level there is no next threshold, so progress is reported as full.
            if (lvl == xpTargets.Length)
            {
                return 1f;
            }
            // Example: 120 XP at level 2 gives (120 - 50) / (200 - 50) = 70 / 150, about 0.47.
            decimal xp = (decimal)currentXp - (decimal)xpTargets[lvl - 1];
			decimal xpToLvlUp = (decimal)xpTargets [lvl] - (decimal)xpTargets[lvl - 1];
            return ((float)xp / (float)xpToLvlUp);
        }

        /// <summary>
        /// Stores the value as given; the level is recomputed from it on each query, not cached.
        /// </summary>
        public void setXp(int newXp)
        {
            currentXp = newXp;
        }

        /// <summary>
        /// Returns true when the added amount crosses at least one threshold: 40 plus 20 moves from
        /// level 1 to level 2 and returns true.
        /// </summary>
        public bool addXp(int xp)
        {
            int oldLevel = getCurrentLevel();
            currentXp += xp;
            return oldLevel != getCurrentLevel();
        }
    }

    public XP xp;
    public int energy;
    public int energyMax;
    public double energyTimerLastTimeChecked;

    public int lootBoxesAmount;

    private string language;
    private float gameVolume;
    private bool isMusicOff;
    private bool isSoundOff;

    private int levelIndex;
    private int qualityLevel;
    private int resolutionLevel;
    public int initialResolutionWidth;
    public int initialResolutionHeight;
    private bool isShadowsOn;
    private int difficultyLevel;
    private float sensitivityLevel;
    public bool autoAim;
    public int gangAmount;
    public int grenadeAmount;
    public int gangSelected;
    public int grenadeSelected;
    public bool menuTutorialCompleted = false;
    /// <summary>
    /// Keyed by lowercase weapon name; resetToDefaults and DebugValueSet both fill the same ten
    /// keys, including the "grenade" key that setGrenadesAmount looks up.
    /// </summary>
    public Dictionary<string, Weapon> weapons;
    /// <summary>
    /// Keys run "level1" to "level8" while each Level's own name runs "Level_1" to "Level_8", so
    /// lookups by key and by name use different strings.
    /// </summary>
    public Dictionary<string, Level> levels;
    public List<string> selectedWeapons;
    private int softMoneyAmount;
    private int hardMoneyAmount;
    
    public int bonusLevelComplete;
    /// <summary>
    /// These four dictionaries are parallel and are kept in step by AddTargetAchievement and
    /// ClearAchievements; GetAchievement reads all four and throws if any lacks the key.
    /// </summary>
    public Dictionary<MainInGameLogic.WhatToDoAchievement, float> targetAchievements = new Dictionary<MainInGameLogic.WhatToDoAchievement, float>();
    public Dictionary<MainInGameLogic.WhatToDoAchievement , string> targetAchievementsLocalizedText = new Dictionary<MainInGameLogic.WhatToDoAchievement, string>();
    public Dictionary<MainInGameLogic.WhatToDoAchievement, int> targetAchievementsBonus = new Dictionary<MainInGameLogic.WhatToDoAchievement, int>();
    public Dictionary<MainInGameLogic.WhatToDoAchievement, int> targetAchievementsXP = new Dictionary<MainInGameLogic.WhatToDoAchievement, int>();

    public void getNewAchievements()
    {
        AchievementsGenerator.getAchievements(this);
    }

    /// <summary>
    /// Copies grenadeSelected into the grenade weapon's ammo; requires weapons to have been built
    /// by resetToDefaults or DebugValueSet first.
    /// </summary>
    public void setGrenadesAmount()
    {
        weapons["grenade"].ammo = grenadeSelected;
    }

    public int bundleVersionNumber;
    #endregion
	
    #region Methods

    /// <summary>
    /// Builds the full starting state for a first run, replacing weapons, levels and
    /// selectedWeapons. The player starts with pistol (36 ammo) and grenade bought, an unowned uzi
    /// holding 120 ammo, only level 1 enabled, 1500 soft and 3 hard currency, and 5 of 5 energy.
    /// </summary>
    public void resetToDefaults()
    {
        adDisabled = false;
        xp = new XP(0);
        energy = 5;
        energyMax = 5;
        energyTimerLastTimeChecked = 0;
        menuTutorialCompleted = false;
        autoAim = true;

        //Contruct the actual data for player who first starts the game
        language = GetDefaultLanguage();
        created = true;
        gameVolume = 1f;
        isMusicOff = true;
        isSoundOff = true;
        isShadowsOn = true;
        difficultyLevel = 1;
        qualityLevel = 1;
        resolutionLevel = 2;
        sensitivityLevel = 0.4f;
        // Captures the display's current resolution at the moment of the reset, which can differ
        // from the game window size.
        initialResolutionWidth = Screen.currentResolution.width;
        initialResolutionHeight = Screen.currentResolution.height;
        levelIndex = 0;
        softMoneyAmount = 1500;
        hardMoneyAmount = 3;
        lootBoxesAmount = 0;
        gangAmount = 2;
        grenadeAmount = 0;

        weapons = new Dictionary<string, Weapon>();
        levels = new Dictionary<string, Level>();

        selectedWeapons = new List<string>();

        Weapon pistol = new Weapon("pistol", true, 36, false, false, false);
        Weapon silencer = new Weapon("silencer", false, 0, false, false, false);
        Weapon tes9 = new Weapon("tes9", false, 0, false, false, false);
        Weapon uzi = new Weapon("uzi", false, 120, false, false, false);
        Weapon m16 = new Weapon("m16", false, 0, false, false, false);
        Weapon ak47 = new Weapon("ak47", false, 0, false, false, false);
        Weapon rifle = new Weapon("rifle", false, 0, false, false, false);
        Weapon shotgun = new Weapon("shotgun", false, 0, false, false, false);
        Weapon grenade = new Weapon("grenade", true, 0, false, false, false);
        Weapon rocket = new Weapon("rocket", false, 0, false, false, false);

        weapons.Add("pistol", pistol);
        weapons.Add("silencer", silencer);
        weapons.Add("tes9", tes9);
        weapons.Add("uzi", uzi);
        weapons.Add("m16", m16);
        weapons.Add("ak47", ak47);
        weapons.Add("rifle", rifle);
        weapons.Add("shotgun", shotgun);
        weapons.Add("grenade", grenade);
        weapons.Add("rocket", rocket);


        Level level1 = new Level("Level_1", true, 0);
        Level level2 = new Level("Level_2", false, 0);
        Level level3 = new Level("Level_3", false, 0);
        Level level4 = new Level("Level_4", false, 0);
        Level level5 = new Level("Level_5", false, 0);
        Level level6 = new Level("Level_6", false, 0);
        Level level7 = new Level("Level_7", false, 0);
        Level level8 = new Level("Level_8", false, 0);

        levels.Add("level1", level1);
        levels.Add("level2", level2);
        levels.Add("level3", level3);
        levels.Add("level4", level4);
        levels.Add("level5", level5);
        levels.Add("level6", level6);
        levels.Add("level7", level7);
        levels.Add("level8", level8);

        // Called last, once the level dictionary holds all eight entries.
        AchievementsGenerator.getLevelAchievements(this);
    }

    /// <summary>
    /// Puts back only the option fields and levelIndex; money, experience, weapons, levels and
    /// achievements are left as they are.
    /// </summary>
    public void restoreDefaultSettings()
    {
        //To make sure
        language = GetDefaultLanguage();
        created = true;
        gameVolume = 1f;
        isMusicOff = true;
        isSoundOff = true;
        isShadowsOn = true;
        difficultyLevel = 1; //must be set to Normal

        qualityLevel = 1;
        resolutionLevel = 2;
        sensitivityLevel = 0.4f;
        
        levelIndex = 0;
    }

    /// <summary>
    /// Sets options like restoreDefaultSettings, but with quality 0 and sensitivity 0.7. It sets
    /// 250000 soft and 500 hard currency and rebuilds weapons with seven of the ten bought, each
    /// holding 100 ammo except grenade at 0. It empties selectedWeapons and leaves levels, xp,
    /// energy and achievements untouched.
    /// </summary>
    public void DebugValueSet()
    {
		language = GetDefaultLanguage ();
		created = true;
		gameVolume = 1f;
		isMusicOff = true;
		isSoundOff = true;
		isShadowsOn = true;
		difficultyLevel = 1; //must be set to Normal

		qualityLevel = 0;
		resolutionLevel = 2;
		sensitivityLevel = 0.7f;

		levelIndex = 0;
		softMoneyAmount = 250000;
		hardMoneyAmount = 500;
        grenadeAmount = 0;

        weapons = new Dictionary<string, Weapon>();
        selectedWeapons = new List<string>();

        Weapon pistol = new Weapon("pistol", true, 100, false, false, false);
        Weapon silencer = new Weapon("silencer", false, 100, false, false, false);
        Weapon tes9 = new Weapon("tes9", true, 100, false, false, false);
        Weapon uzi = new Weapon("uzi", false, 100, false, false, false);
        Weapon m16 = new Weapon("m16", true, 100, false, false, false);
        Weapon ak47 = new Weapon("ak47", true, 100, false, false, false);
        Weapon rifle = new Weapon("rifle", true, 100, false, false, false);
        Weapon shotgun = new Weapon("shotgun", false, 100, false, false, false);
        Weapon grenade = new Weapon("grenade", true, 0, false, false, false);
        Weapon rocket = new Weapon("rocket", true, 100, false, false, false);

        weapons.Add("pistol", pistol);
        weapons.Add("silencer", silencer);
        weapons.Add("tes9", tes9);
        weapons.Add("uzi", uzi);
        weapons.Add("m16", m16);
        weapons.Add("ak47", ak47);
        weapons.Add("rifle", rifle);
        weapons.Add("shotgun", shotgun);
        weapons.Add("grenade", grenade);
        weapons.Add("rocket", rocket);
    }

    public void setLanguage(string value)
    {
        language = value;
    }

    public string getLanguage()
    {
        return language;
    }

    public void setQualityLevel(int value)
    {
        qualityLevel = value;
    }

    public int getQualityLevel()
    {
        return qualityLevel;
    }

    public void setResolutionLevel(int value)
    {
        resolutionLevel = value;
    }

    public int getResolutionLevel()
    {
        return resolutionLevel;
    }

    /// <summary>
    /// Toggles instead of taking a value: each call flips isShadowsOn.
    /// </summary>
    public void setShadowsValue()
    {
        isShadowsOn = !isShadowsOn;
    }

    public bool getShadowsValue()
    {
        return isShadowsOn;
    }

    public void setDifficultyLevel(int value)
    {
        difficultyLevel = value;
    }

    public int getDifficultyLevel()
    {
        return difficultyLevel;
    }

    public void setSensitivityLevel(float value)
    {
        sensitivityLevel = value;
    }

    public float getSensitivityLevel()
    {
        return sensitivityLevel;
    }

    public void setSoftMoneyAmount(int value)
    {
        softMoneyAmount = value;
    }

    public int getSoftMoneyAmount()
    {
        return softMoneyAmount;
    }

    public void setHardMoneyAmount(int value)
    {
        hardMoneyAmount = value;
    }

    public int getHardMoneyAmount()
    {
        return hardMoneyAmount;
    }

    public void setVolumeData(float value)
    {
        gameVolume = value;
    }

    public float getVolumeData()
    {
        return gameVolume;
    }

    public void setMusicState(bool value)
    {
        isMusicOff = value;
    }

    public bool getMusicState()
    {
        return isMusicOff;
    }

    public void setSoundState(bool value)
    {
        isSoundOff = value;
    }

    public bool getSoundState()
    {
        return isSoundOff;
    }

    public void setLevelIndex(int index)
    {
        levelIndex = index;
    }

    public int getLevelIndex()
    {
        return levelIndex;
    }

    /// <summary>
    /// Subtracts, so passing a price spends it: 1500 minus 200 leaves 1300, and a negative value
    /// adds.
    /// </summary>
    public void changeSoftMoneyValue(int value)
    {
        softMoneyAmount -= value;
    }

    public void changeHardMoneyValue(int value)
    {
        hardMoneyAmount -= value;
    }

    /// <summary>
    /// Replaces the four dictionaries with new empty ones rather than clearing them, so any
    /// reference taken earlier still sees the old entries.
    /// </summary>
    public void ClearAchievements()
    {
        this.targetAchievements = new Dictionary<MainInGameLogic.WhatToDoAchievement, float>();
        this.targetAchievementsLocalizedText = new Dictionary<MainInGameLogic.WhatToDoAchievement, string>();
        this.targetAchievementsBonus = new Dictionary<MainInGameLogic.WhatToDoAchievement, int>();
        this.targetAchievementsXP = new Dictionary<MainInGameLogic.WhatToDoAchievement, int>();
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the type is already present, so each type can be
    /// added once between clears; the first Add throws before the other three are touched. The xp
    /// value defaults to 10.
    /// </summary>
    public void AddTargetAchievement(MainInGameLogic.WhatToDoAchievement _achievementType, float _amount, string _localizedText, int _bonus, int _xp = 10)
    {
        targetAchievements.Add(_achievementType, _amount);
        targetAchievementsLocalizedText.Add(_achievementType, _localizedText);
        targetAchievementsBonus.Add(_achievementType, _bonus);
        targetAchievementsXP.Add(_achievementType, _xp);
    }

    /// <summary>
    /// Snapshot of one achievement, assembled from the four parallel dictionaries.
    /// </summary>
    public class PacketAchievementData
    {
        public MainInGameLogic.WhatToDoAchievement type; //enum tag
        public float amount;
        public string localizedText;
        public int bonus;
        public int XP;
    }

    /// <summary>
    /// Throws KeyNotFoundException if the type has not been added since the last clear.
    /// </summary>
    public PacketAchievementData GetAchievement(MainInGameLogic.WhatToDoAchievement _achievementType)
    {
        return new PacketAchievementData()
        {
            type = _achievementType,
            amount = targetAchievements[_achievementType],
            localizedText = targetAchievementsLocalizedText[_achievementType],
            bonus = targetAchievementsBonus[_achievementType],
            XP = targetAchievementsXP[_achievementType]
        };
    }

    /// <summary>
    /// Lowercases both sides, so "Pistol" matches "pistol"; the whole list is scanned even after a
    /// match.
    /// </summary>
    public bool IsWeaponInSlot (string menuWeaponName)
    {
        bool weaponInSlot = false;
        foreach (string selectedWeaponName in selectedWeapons)
        {
            if (menuWeaponName.ToLower () == selectedWeaponName.ToLower ())
            {
                weaponInSlot = true;
            }
        }
        return weaponInSlot;
    }

    /// <summary>
    /// A Russian, Ukrainian or Belarusian system language maps to "RU"; every other language,
    /// including unknown, maps to "EN".
    /// </summary>
    private string GetDefaultLanguage()
    {
        List<SystemLanguage> targetLanguages = new List<SystemLanguage>() { SystemLanguage.Russian, SystemLanguage.Ukrainian, SystemLanguage.Belarusian };
        SystemLanguage phoneLanguage = Application.systemLanguage;
        if (targetLanguages.Contains(phoneLanguage)) { return "RU"; }
        else
        {
            return "EN";
        }
    }

    #endregion

    /// <summary>
    /// Per-weapon ownership and ammo record; the constructor takes watched after ammo, while the
    /// fields list wasWatched first, so argument order matters.
    /// </summary>
    [System.Serializable]
    public class Weapon
    {
        public string name;
        public bool wasWatched;
        public bool isBought;
        public bool isTrial;
        public bool wasTested;
        public int ammo;

        public Weapon(string name, bool isBought, int ammo, bool watched, bool isTrial, bool wasTested)
        {
            wasWatched = watched;
            this.name = name;
            this.isBought = isBought;
            this.ammo = ammo;
            this.isTrial = isTrial;
            this.wasTested = wasTested;
        }
    }

    /// <summary>
    /// One level's unlock flag, score and per-achievement completion flags; objectives starts empty
    /// for every new Level.
    /// </summary>
    [System.Serializable]
    public class Level
    {

        public string name;
        public bool enabled;
        public int score = 0;

        public Dictionary<MainInGameLogic.WhatToDoAchievement, bool> objectives = new Dictionary<MainInGameLogic.WhatToDoAchievement, bool>();

        public Level(string name, bool enabled, int score)
        {
            this.name = name;
            this.enabled = enabled;
            this.score = score;
        }
    }
}
