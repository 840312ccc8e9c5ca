/*
 * The end-of-level results panel. It pauses the game, grants XP, and saves the level's best score
 * and objectives. It then animates rows of achievement bonuses, and the money picked up during the
 * level, into the subtotal and total. FillAchievements drives this as a coroutine on real time,
 * because timeScale is zero. Continue credits the final reward and closes the panel, and
 * DoubleButton doubles the reward after an ad.
 */
using Service;
using System;
using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelCompleteModalPanel : MonoBehaviour
{
    public Text[] Achieve;
    public Text[] AchieveAmount;
    public Image[] AchieveIcons;
    public Text moneySubTotal;
    public Text moneyTotal;
    public Button doubleButton;
    /// <summary>
    /// A snapshot of which objectives were already done before this panel saved new ones. Bonuses
    /// are paid only for achievements marked false here, and indexing throws for an achievement
    /// missing from the snapshot.
    /// </summary>
    public Dictionary<MainInGameLogic.WhatToDoAchievement, bool> cachedGameDataObjectives = new Dictionary<MainInGameLogic.WhatToDoAchievement, bool>();
    /// <summary>
    /// The full level reward: completion bonus, bonuses for first-time achievements, and money
    /// picked up in play. DoubleButton doubles it and Continue credits it.
    /// </summary>
    private int receivedMoneyFromLevel;
    public static int newSoftMoneyCount;
    private bool isDoublePressedOnce;

    private void Start()
    {
        // Game time stops here, so every later wait and the closing delay use real time.
        Time.timeScale = 0f;
        this.FadeIn();
        RectTransform rectTransform = base.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0f, 0f);
        rectTransform.offsetMin = new Vector2(0f, 0f);
        rectTransform.offsetMax = new Vector2(0f, 0f);
        rectTransform.localScale = Vector3.one;
        base.StartCoroutine(this.FillAchievements());
        new InGameControls().TurnGameControlls(false);
        AppMetrica.Instance.ReportEvent("level_complite_" + Extensions.GetLevelName());
    }

    public void FadeOut()
    {
        Animator animator = Extensions.SearchHierarchyForChild(base.transform, "RootPanel", false).GetComponent<Animator>();
        animator.Play("ZoominPanelOut");
        // Destroyed after 0.5 s of real time, so the closing animation plays while the game is
        // paused.
        MainProcessLogic.instance.ExecuteThread(this.WaitTime(0.5f, new Action(this.DestroyMe), TimeType.RealTime));
    }

    public void Continue()
    {
        // The picked-up money is already in the balance and also inside receivedMoneyFromLevel, so
        // it is subtracted first. A balance of 1000 that includes 30 picked up, with a reward of
        // 180, becomes 1150.
        MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount -= MainInGameLogic.GetInstance().cachedGameData.softMoneyAmountReceivedInlevel;
        MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount += this.receivedMoneyFromLevel;
        // Saved again with the reward, which may have been doubled; SetLevelScore keeps the higher
        // score.
        this.SetLevelScore(this.receivedMoneyFromLevel);
        this.FadeOut();
    }

    private void DestroyMe()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public void FadeIn()
    {
        Animator animator = Extensions.SearchHierarchyForChild(base.transform, "RootPanel", false).GetComponent<Animator>();
        animator.Play("ZoominPanelIn");
    }

    private void Update()
    {
    }

    private IEnumerator FillAchievements()
    {
        AchievementSprite achievementSprite = new AchievementSprite();
        // Must run before CalcAllReceived and SetLevelScore. SetLevelScore marks objectives as
        // done in the saved data, and after that the snapshot would report them as done before.
        this.CacheObjectives();
        MainInGameLogic.GetInstance().AddXP(Defaults.XP_FOR__FINISH_LEVEL);
        this.receivedMoneyFromLevel = this.CalcAllReceived();
        // Progress is saved before any row appears or any button is pressed. Continue saves again,
        // and the stored score never decreases.
        this.SetLevelScore(this.receivedMoneyFromLevel);
        this.doubleButton.interactable = false;
        // Every row starts hidden with a zero amount, including the last one, which is kept for
        // picked-up money.
        for (int row = 0; row < Achieve.Length; row++)
        {
            Achieve[row].enabled = false;
            AchieveAmount[row].enabled = false;
            AchieveAmount[row].text = 0.ToString();
        }
        yield return new WaitForSecondsRealtime(0.2f);
        GameData gameData = MainProcessLogic.instance.postBox.gameData;
        IngameMoneyWeaponsData cachedGameData = MainInGameLogic.GetInstance().cachedGameData;
        int moneySubTotalVal = 0;
        // The total starts at the completion bonus and the subtotal at zero, so the total stays
        // ahead of the subtotal by that bonus.
        int moneyTotalVal = gameData.bonusLevelComplete;
        // The Stage values hold the sums of rows already finished; each row counts up on top of
        // them.
        int moneySubTotalValStage = 0;
        int moneyTotalValStage = moneyTotalVal;
        List<MainInGameLogic.WhatToDoAchievement> completedAchievements = new List<MainInGameLogic.WhatToDoAchievement>();
        List<MainInGameLogic.WhatToDoAchievement> targetAchievements = new List<MainInGameLogic.WhatToDoAchievement>();
        moneySubTotalVal = 0;
        this.moneySubTotal.text = moneySubTotalVal.ToString();
        this.moneyTotal.text = moneyTotalVal.ToString();
        completedAchievements.AddRange(MainInGameLogic.GetInstance().mainAchievements.CheckAchievements());
        targetAchievements.AddRange(MainInGameLogic.GetInstance().mainAchievements.GetTargetAchievements());
        yield return new WaitForSecondsRealtime(0.6f);
        int i;
        // Stops before the last row, which is left for picked-up money, or earlier if there are
        // fewer targets.
        for (i = 0; i < this.Achieve.Length - 1; i++)
        {
            if (i > targetAchievements.Count - 1)
            {
                break;
            }
            MainInGameLogic.WhatToDoAchievement achievement = targetAchievements[i];
            this.AchieveIcons[i].sprite = achievementSprite.GetSprite(achievement);
            string levelNameInGameData = DataTransferGateway.GetGameDataLevelNameByLoadedSceneName(SceneManager.GetActiveScene().name);
            bool completedBefore;
            // Reads the snapshot rather than the live save, which SetLevelScore has already
            // updated.
            if (this.cachedGameDataObjectives[achievement])
            {
                completedBefore = true;
            }
            else
            {
                completedBefore = false;
            }
            if (!completedBefore)
            {
                bool completed;
                if (completedAchievements.Contains(achievement))
                {
                    completed = true;
                }
                else
                {
                    completed = false;
                }
                if (!completed)
                {
                    Color c = this.Achieve[i].color;
                    // A missed achievement is shown half transparent, with amount 0 and a longer
                    // pause.
                    this.Achieve[i].color = new Color(c.r, c.g, c.b, 0.5f);
                }
                this.Achieve[i].enabled = true;
                this.AchieveAmount[i].enabled = true;
                this.Achieve[i].text = gameData.GetAchievement(achievement).localizedText;
                int finalAMount = completed ? gameData.GetAchievement(achievement).bonus : 0;
                if (finalAMount > 0)
                {
                    // Counts up in ten steps of 0.1 s. Integer division keeps each step whole, so
                    // a bonus of 7 shows 0, 1, 2, 2, 3, 4, 4, 5, 6, 7.
                    for (int j = 1; j <= 10; j++)
                    {
                        int currentVal = finalAMount * j / 10;
                        this.AchieveAmount[i].text = currentVal.ToString();
                        moneySubTotalVal = moneySubTotalValStage + currentVal;
                        this.moneySubTotal.text = moneySubTotalVal.ToString();
                        moneyTotalVal = moneyTotalValStage + currentVal;
                        this.moneyTotal.text = moneyTotalVal.ToString();
                        yield return new WaitForSecondsRealtime(0.1f);
                    }
                    // Added to the stage sums only after the last step, so the next row counts up
                    // from the full amount.
                    moneySubTotalValStage += finalAMount;
                    moneyTotalValStage += finalAMount;
                }
                if (completed)
                {
                    yield return new WaitForSecondsRealtime(0.3f);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(1.3f);
                }
                if (completed)
                {
                    int levXP = MainProcessLogic.instance.postBox.gameData.targetAchievementsXP[achievement];
                    MainInGameLogic.GetInstance().AddXP(levXP);
                }
            }
            // An objective done on an earlier run is listed in white with no amount, adds no money
            // and gets no pause.
            if (completedBefore)
            {
                this.Achieve[i].enabled = true;
                this.AchieveAmount[i].enabled = true;
                this.Achieve[i].text = gameData.GetAchievement(achievement).localizedText;
                this.AchieveAmount[i].color = Color.white;
                this.Achieve[i].color = Color.white;
                this.AchieveAmount[i].text = string.Empty;
            }
        }
        // The last row shows the money picked up during the level, counted up the same way.
        int cripIndex = this.Achieve.Length - 1;
        this.Achieve[cripIndex].enabled = true;
        this.AchieveAmount[cripIndex].enabled = true;
        int moneyFromCrips = MainInGameLogic.GetInstance().cachedGameData.softMoneyAmountReceivedInlevel;
        for (int j = 1; j <= 10; j++)
        {
            int currentVal = moneyFromCrips * j / 10;
            this.AchieveAmount[cripIndex].text = currentVal.ToString();
            moneySubTotalVal = moneySubTotalValStage + currentVal;
            this.moneySubTotal.text = moneySubTotalVal.ToString();
            moneyTotalVal = moneyTotalValStage + currentVal;
            this.moneyTotal.text = moneyTotalVal.ToString();
            yield return new WaitForSecondsRealtime(0.1f);
        }
        moneySubTotalValStage += moneyFromCrips;
        moneyTotalValStage += moneyFromCrips;
        // Final totals are written once more, and only now does the double button become usable.
        moneySubTotalVal = moneySubTotalValStage;
        this.moneySubTotal.text = moneySubTotalVal.ToString();
        moneyTotalVal = moneyTotalValStage;
        this.moneyTotal.text = moneyTotalVal.ToString();
        this.doubleButton.interactable = true;
        yield break;
    }

    private int CalcAllReceived()
    {
        GameData gameData = MainProcessLogic.instance.postBox.gameData;
        IngameMoneyWeaponsData cachedGameData = MainInGameLogic.GetInstance().cachedGameData;
        // For example: completion bonus 100, one new achievement worth 50, one already-done
        // achievement skipped, and 30 picked up gives 180.
        int total = gameData.bonusLevelComplete;
        MainInGameLogic.WhatToDoAchievement[] completedAchievements = MainInGameLogic.GetInstance().mainAchievements.CheckAchievements();
        for (int i = 0; i < completedAchievements.Length; i++)
        {
            MainInGameLogic.WhatToDoAchievement achievement = completedAchievements[i];
            if (!this.cachedGameDataObjectives[achievement])
            {
                total += gameData.GetAchievement(achievement).bonus;
            }
        }
        total += cachedGameData.softMoneyAmountReceivedInlevel;
        return total;
    }

    public void ReplayButton()
    {
        // FadeOut is passed to the menu logic as the callback for replaying.
        MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>().OnReplayPressed(new System.Action(this.FadeOut));
    }

    public void ContinueButton()
    {
        MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>().OnToMapMenuButton(new System.Action(this.Continue), false);
    }

    public void DoubleButton()
    {
        // Runs as the ad callback. It disables the button currently selected in the event system,
        // doubles the reward and shows it in the total; the balance changes only when Continue
        // runs.
        Action action = delegate
        {
            GameObject currentSelectedGameObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            currentSelectedGameObject.GetComponent<Button>().interactable = false;
            this.receivedMoneyFromLevel *= 2;
            this.moneyTotal.text = this.receivedMoneyFromLevel.ToString();
        };
        Monetization.instance.ShowAd(Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO, action);
    }

    private void SetLevelScore(int score)
    {
        string name = SceneManager.GetActiveScene().name;
        Dictionary<int, string> scenesNamesFromIndex = Defaults.scenesNamesFromIndex;
        int sceneIndex = -1;
        // Matches the active scene name ignoring case. With several matches the last one wins;
        // with none the index stays -1.
        foreach (KeyValuePair<int, string> pair in scenesNamesFromIndex)
        {
            if (pair.Value.ToLower() == name.ToLower())
            {
                sceneIndex = pair.Key;
            }
        }
        int[] scenesNumberByOrder = Defaults.ScenesNumberByOrder;
        string key = string.Empty;
        int index = -1;
        // The scene's position in play order names its save slot. If index 7 sits at position 2,
        // the key is level3, and level4 is unlocked unless this is the last level.
        for (int i = 0; i < scenesNumberByOrder.Length; i++)
        {
            if (scenesNumberByOrder[i] == sceneIndex)
            {
                key = "level" + (i + 1).ToString();
                index = i;
                break;
            }
        }
        // With no match the level data is left alone, but the game data is still written to file.
        if (key != string.Empty)
        {
            GameData.Level level = MainProcessLogic.instance.postBox.gameData.levels[key];
            level.score = Mathf.Max(level.score, score);
            level.enabled = true;
            if (index < (scenesNumberByOrder.Length - 1))
            {
                string nextkey = "level" + (index + 2).ToString();
                MainProcessLogic.instance.postBox.gameData.levels[nextkey].enabled = true;
            }
        }
        if (key != string.Empty)
        {
            Dictionary<MainInGameLogic.WhatToDoAchievement, bool> objectives = MainProcessLogic.instance.postBox.gameData.levels[key].objectives;
            foreach (MainInGameLogic.WhatToDoAchievement achievement in MainInGameLogic.GetInstance().mainAchievements.CheckAchievements())
            {
                // Only objectives the level already lists are set; other completed achievements
                // are ignored.
                if (objectives.ContainsKey(achievement))
                {
                    objectives[achievement] = true;
                }
            }
        }
        new GameDataFileWork().SaveGameData(MainProcessLogic.instance.postBox.gameData);
    }

    private void CacheObjectives()
    {
        GameData gameData = MainProcessLogic.instance.postBox.gameData;
        string levelNameInGameData = DataTransferGateway.GetGameDataLevelNameByLoadedSceneName(SceneManager.GetActiveScene().name);
        // Add throws on a duplicate key, so this must run only once per panel.
        foreach (KeyValuePair<MainInGameLogic.WhatToDoAchievement, bool> item in gameData.levels[levelNameInGameData].objectives)
        {
            this.cachedGameDataObjectives.Add(item.Key, item.Value);
        }
    }

    public void ClickSound()
    {
        MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>().ClickSound();
    }
}
