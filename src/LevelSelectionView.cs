/*
 * Fills the level-selection screen with mission and briefing texts, objective status icons,
 * currency amounts and the briefing button, and passes a chosen level on to the main-menu view.
 * initialize must run first, because it supplies the game data and the view that the later calls
 * use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionView : MonoBehaviour
{

    private IMainMenuView view;

    public Text missionLabel;

    public Text missionObjective1;
    public Text missionObjective2;
    public Text missionObjective3;

    public Text briefingMissionLabel;

    public Text briefingObjective1;
    public Text briefingObjective2;
    public Text briefingObjective3;

    public GameObject rightPanel;

    public Text softMoneyAmount;

    public Text hardMoneyAmount;

    public GameData gameData;

    public Button briefingButton;
    public Sprite objectiveCompletedSprite;

    public Sprite objectiveAvailiableSprite;

    public List<Image> objectivesImages;

    public MenuTutorialView tutorial;

    public RegionSelector regionsView;

    /// <summary>
    /// True while the briefing button is inactive. The enable and disable methods call SetActive
    /// only when this flag changes.
    /// </summary>
    private bool rightPanelHidden = true;

    public void updateView()
    {

        regionsView.checkLevels();
    }

    public void setMissionLabels(int levelId, string missionName, string objective1, string objective2, string objective3)
    {
        // The key is "level" plus levelId, so levelId 1 reads "level1".
        string levelName = "level" + levelId;
        GameData.Level currentLevel = gameData.levels[levelName];


        Debug.Log(levelName);
        Debug.Log(currentLevel.name, currentLevel.enabled);

        // Objective flags are taken in the order in which the objectives collection enumerates its
        // values. At least three flags and three objectivesImages are needed, or the indexing
        // below throws.
        bool[] statuses = currentLevel.objectives.Values.ToArray<bool>();

        if (statuses[0])
            objectivesImages[0].sprite = objectiveCompletedSprite;
        else
            objectivesImages[0].sprite = objectiveAvailiableSprite;

        if (statuses[1])
            objectivesImages[1].sprite = objectiveCompletedSprite;
        else
            objectivesImages[1].sprite = objectiveAvailiableSprite;

        if (statuses[2])
            objectivesImages[2].sprite = objectiveCompletedSprite;
        else
            objectivesImages[2].sprite = objectiveAvailiableSprite;


        this.missionLabel.text = missionName;

        this.missionObjective1.text = objective1;

        this.missionObjective2.text = objective2;

        this.missionObjective3.text = objective3;

        this.briefingMissionLabel.text = missionName;

        this.briefingObjective1.text = objective1;

        this.briefingObjective2.text = objective2;

        this.briefingObjective3.text = objective3;


    }

    public void briefingButtonEnable()
    {
        if (this.rightPanelHidden)
            this.briefingButton.gameObject.SetActive(true);

        this.rightPanelHidden = false;
    }

    public void briefingButtonDisable()
    {
        if (!this.rightPanelHidden)
            this.briefingButton.gameObject.SetActive(false);

        this.rightPanelHidden = true;
    }

    /// <summary>
    /// Requires initialize to have set view.
    /// </summary>
    public void levelSelected(int levelIndex)
    {
        view.levelSelected(levelIndex);
    }

    /// <summary>
    /// RegionSelector.Update calls hide or show every frame, so these animations are started again
    /// on each frame.
    /// </summary>
    public void hideRightPanel()
    {
        UIAnimations.levelSelectionSliderRight(rightPanel.gameObject);
    }

    public void showRightPanel()
    {
        UIAnimations.levelSelectionSliderLeft(rightPanel.gameObject);
    }

    public void initialize(GameData data, IMainMenuView view)
    {
        this.gameData = data;
        this.view = view;
        setMoneyAmounts();
    }


    public void setMoneyAmounts()
    {
        // The amounts are written only when both labels are assigned.
        if (softMoneyAmount != null && hardMoneyAmount != null)
        {
            softMoneyAmount.text = gameData.getSoftMoneyAmount().ToString();
            hardMoneyAmount.text = gameData.getHardMoneyAmount().ToString();
        }
    }
}
