/*
 * Turns clicks on a colour-coded region map into a level selection. The clicked pixel's colour is
 * matched against each LevelObject's levelColor. A match that is enabled, or any match while
 * LevelsDebug.enabled is set, becomes the selection: its marker is highlighted, the mission labels
 * are filled and the briefing button is enabled. The chosen index is stored in GameData and passed
 * on through LevelSelectionView. Update shows or hides the right panel each frame from the
 * selection flag, and checkLevels sets each marker's look from the saved level data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RegionSelector : MonoBehaviour, IPointerClickHandler
{
    public LevelSelectionView levelSelectionView;

    public MainMenuView view;
    public Color32 color;

    private Texture2D tex;

    public MenuTutorialView tutorial;

    public int levelIndex;

    private bool levelSelected;

    public LevelObject[] levels;

    private LevelObject selectedLevel;

    /// <summary>
    /// Copied from LevelSelectionView in Start. Until then checkLevels does nothing.
    /// </summary>
    private GameData gameData;
    void Start()
    {
        this.gameData = levelSelectionView.gameData;
        this.checkLevels();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // GetPixel needs the image's texture to be readable. The cast yields null for a texture
        // that is not a Texture2D.
        this.tex = GetComponent<Image>().mainTexture as Texture2D;
        // Scales the click from screen pixels to texture pixels, treating the texture as if it
        // covers the whole screen. On a 1920-wide screen with a 1024-wide texture, x = 960 maps to
        // 960 * 1024 / 1920 = 512.
        var x = Mathf.RoundToInt(eventData.position.x * this.tex.width / Screen.width);
        var y = Mathf.RoundToInt(eventData.position.y * this.tex.height / Screen.height);
        this.color = this.tex.GetPixel(x, y);

        this.hideAllSelections();
        this.selectedLevel = null;

        // If several levels share the colour, the last qualifying one in the array wins.
        for (int i = 0; i <= this.levels.Length - 1; i++)
        {
            if (this.levels[i].levelColor == this.color)
            {
                if (this.levels[i].isEnabled || LevelsDebug.enabled)
                {
                    this.selectedLevel = this.levels[i];

                }
            }
        }

        if (this.selectedLevel != null)
        {
            this.levelIndex = this.selectedLevel.levelIndex;

            this.selectedLevel.setSelected();
            this.levelSelectionView.briefingButtonEnable();
            this.levelSelected = true;

            this.setLevelLabels();

        }
        else
        {
            // With no selection the index becomes 0, and that 0 is still written to GameData
            // below.
            this.levelIndex = 0;
            this.levelSelected = false;
            this.levelSelectionView.briefingButtonDisable();
        }

        // Index 3 notifies the tutorial, but only while isTutorial is set.
        if (this.levelIndex == 3)
        {
            if (this.tutorial.isTutorial)
                this.tutorial.tutorialClicked();
        }

        // The index is written to GameData first and then read back, so the view receives
        // GameData's value.
        gameData.setLevelIndex(levelIndex);
        levelSelectionView.levelSelected(gameData.getLevelIndex());

    }

    /// <summary>
    /// Calls show or hide every frame, not only when the selection changes.
    /// </summary>
    void Update()
    {
        if (this.levelSelected)
            this.levelSelectionView.showRightPanel();
        else
            this.levelSelectionView.hideRightPanel();
    }

    public void hideAllSelections()
    {
        // Also disables the briefing button. OnPointerClick enables it again when a level is
        // picked.
        this.levelSelectionView.briefingButtonDisable();
        for (int i = 0; i < this.levels.Length; i++)
        {
            this.levels[i].setUnselected();
        }
    }

    /// <summary>
    /// Keys "level1" to "level8" map to levels[0] to levels[7], and a missing key leaves that
    /// marker unchanged. When the CompleteLevel objective is true, setFinished runs after
    /// setAvailability, so the finished sprite replaces the enabled or disabled one.
    /// </summary>
    public void checkLevels()
    {
        if (gameData != null)
        {
            if (gameData.levels.ContainsKey("level1"))
            {

                var level1 = gameData.levels["level1"];
                this.levels[0].setAvailability(level1.enabled);
                if(level1.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[0].setFinished();
                }
            }

            if (gameData.levels.ContainsKey("level2"))
            {
                var level2 = gameData.levels["level2"];
                this.levels[1].setAvailability(level2.enabled);
                if (level2.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[1].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level3"))
            {
                var level3 = gameData.levels["level3"];
                this.levels[2].setAvailability(level3.enabled);
                if (level3.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[2].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level4"))
            {
                var level4 = gameData.levels["level4"];
                this.levels[3].setAvailability(level4.enabled);
                if (level4.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[3].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level5"))
            {
                var level5 = gameData.levels["level5"];
                this.levels[4].setAvailability(level5.enabled);
                if (level5.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[4].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level6"))
            {
                var level6 = gameData.levels["level6"];
                this.levels[5].setAvailability(level6.enabled);
                if (level6.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[5].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level7"))
            {
                var level7 = gameData.levels["level7"];
                this.levels[6].setAvailability(level7.enabled);
                if (level7.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[6].setFinished();
                }

            }

            if (gameData.levels.ContainsKey("level8"))
            {
                var level8 = gameData.levels["level8"];
                this.levels[7].setAvailability(level8.enabled);
                if (level8.objectives[MainInGameLogic.WhatToDoAchievement.CompleteLevel])
                {
                    this.levels[7].setFinished();
                }

            }
        }
    }

    /// <summary>
    /// levelIndex 2 to 9 loads mission 1 to 8 (levelIndex minus 1), so index 2 reads "level1" and
    /// the Mission1 labels. The first objective text is always the shared CompleteTheMission label.
    /// Any other index leaves the labels unchanged.
    /// </summary>
    private void setLevelLabels()
    {
        if (this.levelIndex == 2)
        {
            this.levelSelectionView.setMissionLabels(1, GetLocalizedLabel.getLabel("Mission1_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission1_obj1"), GetLocalizedLabel.getLabel("Mission1_obj2"));
        }

        if (this.levelIndex == 3)
        {
            this.levelSelectionView.setMissionLabels(2, GetLocalizedLabel.getLabel("Mission2_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission2_obj1"), GetLocalizedLabel.getLabel("Mission2_obj2"));
        }

        if (this.levelIndex == 4)
        {
            this.levelSelectionView.setMissionLabels(3, GetLocalizedLabel.getLabel("Mission3_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission3_obj1"), GetLocalizedLabel.getLabel("Mission3_obj2"));
        }

        if (this.levelIndex == 5)
        {
            this.levelSelectionView.setMissionLabels(4, GetLocalizedLabel.getLabel("Mission4_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission4_obj1"), GetLocalizedLabel.getLabel("Mission4_obj2"));
        }

        if (this.levelIndex == 6)
        {
            this.levelSelectionView.setMissionLabels(5, GetLocalizedLabel.getLabel("Mission5_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission5_obj1"), GetLocalizedLabel.getLabel("Mission5_obj2"));
        }

        if (this.levelIndex == 7)
        {
            this.levelSelectionView.setMissionLabels(6, GetLocalizedLabel.getLabel("Mission6_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission6_obj1"), GetLocalizedLabel.getLabel("Mission6_obj2"));
        }

        if (this.levelIndex == 8)
        {
            this.levelSelectionView.setMissionLabels(7, GetLocalizedLabel.getLabel("Mission7_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission7_obj1"), GetLocalizedLabel.getLabel("Mission7_obj2"));
        }

        if (this.levelIndex == 9)
        {
            this.levelSelectionView.setMissionLabels(8, GetLocalizedLabel.getLabel("Mission8_name"), GetLocalizedLabel.getLabel("CompleteTheMission"), GetLocalizedLabel.getLabel("Mission8_obj1"), GetLocalizedLabel.getLabel("Mission8_obj2"));
        }
    }
}
