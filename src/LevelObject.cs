/*
 * Holds one level marker's display state and swaps its Image sprite, lock icon and selection
 * highlight to show it as disabled, enabled, finished or selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelObject : MonoBehaviour
{
    public Color levelColor;
    public Sprite levelEnabledSprite;
    public Sprite levelDisabledSprite;
    public Sprite levelFinishedSprite;
    public GameObject levelSelectedObject;
    public GameObject lockSprite;
    
    public int levelIndex;
    
    /// <summary>
    /// RegionSelector reads this to decide whether a click may select this level.
    /// </summary>
    public bool isEnabled;

    public bool isFinished;

    public void setEnabled()
    {
        this.GetComponent<Image>().sprite = this.levelEnabledSprite;
        lockSprite.SetActive(false);
        isEnabled = true;
    }

    public void setDisabled()
    {
        this.GetComponent<Image>().sprite = this.levelDisabledSprite;
        lockSprite.SetActive(true);
        isEnabled = false;
    }

    /// <summary>
    /// Leaves the lock icon as it was, so call it after setAvailability, as
    /// RegionSelector.checkLevels does.
    /// </summary>
    public void setFinished()
    {
        this.GetComponent<Image>().sprite = this.levelFinishedSprite;
        isEnabled = true;
    }
    
    public void setSelected()
    {
        this.levelSelectedObject.SetActive(true);
    }

    public void setUnselected()
    {
        this.levelSelectedObject.SetActive(false);
    }
    public void setAvailability(bool enabled)
    {
        if (enabled)
            this.setEnabled();
        else
            this.setDisabled();
    }
}
