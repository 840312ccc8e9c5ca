/*
 * Fills a panel of loot boxes, gives each a reward chosen by weighted random draw, and handles
 * their opening. init stores the view and builds the weights, and must run before
 * generateLootBoxes, which finds the LootBoxItem children under lootBoxRoot, links each back to
 * this controller, copies the shake settings and shows it closed. A clicked box is marked opened,
 * gets the open animation and its reward's sprite, and the view grants the reward and plays a
 * sound. The close button appears once every box is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LootBoxController : MonoBehaviour
{

    public RuntimeAnimatorController startAnimation;
    public RuntimeAnimatorController closedIdleAnimation;
    public RuntimeAnimatorController openAnimation;

    /// <summary>
    /// Copied to each item in generateLootBoxes; later changes here do not reach boxes already
    /// generated.
    /// </summary>
    public float shakeIntensity = 1;
    public float shakeRange = 20;
    public float shakeTime = 2;
    public float pause = 3;

    public IMainMenuView view;

    //Sprites
    public Sprite lootBoxClosedSprite;
    public Sprite lootBoxOpenedSprite;
    public Sprite energyLootSprite;
    public Sprite ammoLootSprite;
    public Sprite grenadesLootSprite;
    public Sprite softMoneyLootSprite;
    public Sprite hardMoneyLootSprite;

    public GameObject lootBoxRoot;
    LootBoxItem[] lootBoxesArray;
    public GameObject closeButton;
    public GameObject backgroundFX;

    /// <summary>
    /// Indexed by the rewardThings constants; weightTotal holds their sum, 220 with the current
    /// values.
    /// </summary>
    int[] weights;
    int weightTotal;

    public void init(IMainMenuView view)
    {
        this.view = view;

        setRewardsWeights();
    }

    public void generateLootBoxes()
    {

        // Finds only active LootBoxItem components under lootBoxRoot, since the default call skips
        // inactive ones.
        lootBoxesArray = lootBoxRoot.GetComponentsInChildren<LootBoxItem>();

        for (int i = 0; i < lootBoxesArray.Length; i++)
        {
            lootBoxesArray[i].init(this);


            lootBoxesArray[i].rewardType = this.randomizeRewardType();
            lootBoxesArray[i].isOpened = false;
            lootBoxesArray[i].shakeIntensity = shakeIntensity;
            lootBoxesArray[i].shakeRange = shakeRange;
            lootBoxesArray[i].shakeTime = shakeTime;
            lootBoxesArray[i].shakePause = pause;

            lootBoxesArray[i].setAnimation(closedIdleAnimation);
            lootBoxesArray[i].setClosedView(this.lootBoxClosedSprite);
        }

        closeButton.SetActive(false);
        backgroundFX.SetActive(true);
    }


    public LootBoxTypes.RewardType randomizeRewardType()
    {
        LootBoxTypes.RewardType type = LootBoxTypes.RewardType.energy;

        int weightSum = 0;
        int itemIndex = 0;

        // Roll is in 0 to weightTotal-1; cumulative sums are 75, 125, 160, 195, 220, so a roll of
        // 130 first exceeds a sum at index 2, hard money, and energy is drawn 75 times in 220.
        var roll = UnityEngine.Random.Range(0, this.weightTotal);
        for (itemIndex = 0; itemIndex < this.weights.Length; ++itemIndex)
        {
            weightSum += this.weights[itemIndex];
            if (weightSum > roll)
                break;
        }
        // Maps the chosen index to a reward type; energy stays the result if no case matches.
        switch (itemIndex)
        {
            case rewardThings.energy:
                type = LootBoxTypes.RewardType.energy;
                break;

            case rewardThings.softMoney:
                type = LootBoxTypes.RewardType.softmoney;
                break;

            case rewardThings.hardMoney:
                type = LootBoxTypes.RewardType.hardmoney;
                break;

            case rewardThings.ammo:
                type = LootBoxTypes.RewardType.ammo;
                break;

            case rewardThings.grenades:
                type = LootBoxTypes.RewardType.grenades;
                break;
        }
        return type;
    }

    public void setRewardsWeights()
    {
        weights = new int[5];
        weights[rewardThings.energy] = 75;
        weights[rewardThings.softMoney] = 50;
        weights[rewardThings.hardMoney] = 35;
        weights[rewardThings.ammo] = 35;
        weights[rewardThings.grenades] = 25;
        weightTotal = 0;

        foreach (int weight in weights)
        {
            weightTotal += weight;
        }
    }

    public void lootBoxPressed(LootBoxItem item)
    {
        if (!item.isOpened)
        {
            item.isOpened = true;

            // Checked after this box is marked opened, so opening the last box shows the close
            // button.
            closeButton.SetActive(IsAllLootBoxesOpened());

            item.setAnimation(openAnimation);

            switch (item.rewardType)
            {
                case LootBoxTypes.RewardType.energy:
                    item.setOpenedView(energyLootSprite);
                    break;
                case LootBoxTypes.RewardType.ammo:
                    item.setOpenedView(ammoLootSprite);
                    break;
                case LootBoxTypes.RewardType.grenades:
                    item.setOpenedView(grenadesLootSprite);
                    break;
                case LootBoxTypes.RewardType.softmoney:
                    item.setOpenedView(softMoneyLootSprite);
                    break;
                case LootBoxTypes.RewardType.hardmoney:
                    item.setOpenedView(hardMoneyLootSprite);
                    break;
            }

            // The reward is granted once per box, because the isOpened guard ignores further
            // clicks.
            view.collectLootBoxReward(item.rewardType);

            view.playSound(MainMenuView.SoundType.GainReward);
        }
    }

    bool IsAllLootBoxesOpened()
    {

        for (int i = 0; i < lootBoxesArray.Length; i++)
        {
            if (!lootBoxesArray[i].isOpened)
            {
                return false;
            }
        }
        // An empty array also counts as all opened.
        return true;
    }

    /// <summary>
    /// Index constants shared by the weights array and the switch in randomizeRewardType.
    /// </summary>
    struct rewardThings
    {
        public const int energy = 0;
        public const int softMoney = 1;
        public const int hardMoney = 2;
        public const int ammo = 3;
        public const int grenades = 4;
    }

}
