/*
 * Drives the main menu's market, the level briefing and the loot boxes through Player.Run
 * commands, then checks labels, buttons and the save. Most tests start from a save prepared by
 * MenuTests.StartWith, whose delegate edits the game data first. OpenDetails and OpenBriefing hold
 * the click paths to a weapon's details and to level 2's briefing. In the weapon purchase window,
 * Button1 confirms and Button2 declines.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

/// <summary>Market, briefing and loot boxes.</summary>
public class MarketTests
{
    /// <summary>From the main screen: the market, a category of the wheel, a weapon's details.</summary>
    static void OpenDetails(string category, string weapon)
    {
        Player.Run("click MainMenuCanvas/MarketButton");
        Player.Run("click MainMenuCanvas/Market/Categories/" + category);
        Player.Run("click MainMenuCanvas/Market/WeaponWheel/Weapons/" + weapon);
        // Thirty frames let the details panel open before its labels are read.
        Player.Run("frames 30");
    }

    /// <summary>From the main screen: the map, level 2's region, its briefing.</summary>
    static void OpenBriefing()
    {
        // The play handler is called directly instead of clicking a button.
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("frames 30");
        Player.Run("click MainMenuCanvas/LevelSelection/Map 420 100");
        Player.Run("click MainMenuCanvas/LevelSelection/RightPanel/BriefingButton");
        Player.Run("frames 30");
    }

    [Fact]
    public void AWeaponIsBoughtThroughTheYesNoWindowAndItsAmmoForExactlyTheMoneyLeft()
    {
        // 2650 is the uzi's 2500 price plus the 150 its ammo costs, so both purchases together
        // leave exactly 0.
        string dataDir = MenuTests.StartWith(d => d.setSoftMoneyAmount(2650));
        OpenDetails("Main", "uzi");
        Assert.Equal(("UZI", "Force: 30", "2500"), (Player.Text("MainMenuCanvas/Market/Details/Name"), Player.Text("MainMenuCanvas/Market/Details/Force/Label"), Player.Text("MainMenuCanvas/Market/Details/SoftPrice/Cost")));

        Player.Run("click MainMenuCanvas/Market/Details/BuySoft");
        // Button2 declines, so the money label and the save stay unchanged.
        Player.Run("click MainMenuCanvas/PurchaseWindow/Panel/Button2");
        Assert.Equal("2650", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.False(Save().weapons["uzi"].isBought);

        Player.Run("click MainMenuCanvas/Market/Details/BuySoft");
        Player.Run("click MainMenuCanvas/PurchaseWindow/Panel/Button1");
        // Button1 confirms: 2650 - 2500 leaves 150, and the menu's audio source now holds the
        // gun-buy clip.
        Assert.Equal("150", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.True(Save().weapons["uzi"].isBought);
        Assert.Same(On<MainMenuSounds>("MainMenuCanvas").GunBuyMain, On<AudioSource>("MainMenuCanvas").clip);

        // Buying ammo takes the last 150, after which the ammo button is disabled.
        Player.Run("click MainMenuCanvas/Market/Details/BuyAmmo");
        Assert.Equal("0", Player.Text("MainMenuCanvas/Money/SoftMoney"));
        Assert.False(On<Button>("MainMenuCanvas/Market/Details/BuyAmmo").interactable);

        // Restarting from the same data directory must show that the purchases persisted: the uzi
        // is bought with 180 rounds, money is 0, and the wheel item is marked bought.
        Player.Start(dataDir: dataDir);
        GameData save = Save();
        Assert.Equal((true, 180, 0), (save.weapons["uzi"].isBought, save.weapons["uzi"].ammo, save.getSoftMoneyAmount()));
        Assert.True(On<WeaponObject>("MainMenuCanvas/Market/WeaponWheel/Weapons/uzi").bought);
    }

    [Fact]
    public void TooLittleMoneyRefusesAndHardMoneyBuysTheHardWeapons()
    {
        // 2499 is one short of the uzi's price, so no purchase window opens. The 60 hard money
        // pays exactly for the rocket, leaving 0, while the soft money stays untouched.
        MenuTests.StartWith(d => { d.xp.setXp(2010); d.setSoftMoneyAmount(2499); d.setHardMoneyAmount(60); });
        OpenDetails("Main", "uzi");
        Player.Run("click MainMenuCanvas/Market/Details/BuySoft");
        Assert.False(Shown("MainMenuCanvas/PurchaseWindow/Panel"));

        // Two Escape presses, each followed by 30 frames, come before the Special category is
        // picked.
        Player.Run("key Escape");
        Player.Run("frames 30");
        Player.Run("key Escape");
        Player.Run("frames 30");
        Player.Run("click MainMenuCanvas/Market/Categories/Special");
        Player.Run("click MainMenuCanvas/Market/WeaponWheel/Weapons/rocket");
        Player.Run("click MainMenuCanvas/Market/Details/BuyHard");
        Player.Run("click MainMenuCanvas/PurchaseWindow/Panel/Button1");

        GameData save = Save();
        Assert.Equal((2499, 0), (save.getSoftMoneyAmount(), save.getHardMoneyAmount()));
        Assert.Equal((false, true), (save.weapons["uzi"].isBought, save.weapons["rocket"].isBought));
    }

    [Fact]
    public void NewWeaponMarkersShowForWeaponsOfTheLevelUntilViewed()
    {
        Player.Start();
        // A fresh start shows the new-weapon marker. Viewing the uzi clears both that marker and
        // the Main category's marker.
        Assert.True(Shown("MainMenuCanvas/MarketButton/NewWeapon"));
        OpenDetails("Main", "uzi");
        Assert.False(Commands.Find("MainMenuCanvas/Market/Categories/Main/New").activeSelf);
        Assert.False(Commands.Find("MainMenuCanvas/MarketButton/NewWeapon").activeSelf);

        // 200 debug XP brings back markers on the Main and Secondary categories and on m16. The
        // already viewed uzi stays unmarked.
        Player.Run("call MainMenuCanvas MainMenuView.addXpDebug 200");
        Assert.True(Commands.Find("MainMenuCanvas/Market/Categories/Main/New").activeSelf);
        Assert.True(Commands.Find("MainMenuCanvas/Market/Categories/Secondary/New").activeSelf);
        Assert.True(Commands.Find("MainMenuCanvas/Market/WeaponWheel/Weapons/m16/New").activeSelf);
        Assert.False(Commands.Find("MainMenuCanvas/Market/WeaponWheel/Weapons/uzi/New").activeSelf);
    }

    [Fact]
    public void AWeaponTriedForARewardedVideoRunsOnTheTimerAndEndsCheaper()
    {
        MenuTests.StartWith(d => d.xp.setXp(200));
        OpenDetails("Main", "m16");
        // Try starts a trial of the m16 with 180 rounds and shows the trial window.
        Player.Run("click MainMenuCanvas/Market/Details/Try");
        WeaponObject m16 = On<WeaponObject>("MainMenuCanvas/Market/WeaponWheel/Weapons/m16");
        Assert.True(m16.isTrial);
        Assert.Equal(180, m16.ammo);
        Assert.True(Shown("MainMenuCanvas/TrialWindow/Panel"));

        // After 290 seconds, the trial is still running with 1 to 11 seconds left. Eleven more
        // seconds end it: the weapon is marked tested but not bought, and its soft price drops to
        // 8100.
        Player.Run("wait 290");
        Assert.True(m16.isTrial);
        Assert.InRange(int.Parse(Player.Text("MainMenuCanvas/Market/Details/TrialTimer/Seconds")), 1, 11);
        Player.Run("wait 11");
        Assert.False(m16.isTrial);
        Assert.False(Shown("MainMenuCanvas/Market/Details/TrialTimer"));
        Assert.Equal("8100", Player.Text("MainMenuCanvas/Market/Details/SoftPrice/Cost"));
        Assert.Equal((false, true, false), (Save().weapons["m16"].isTrial, Save().weapons["m16"].wasTested, Save().weapons["m16"].isBought));
    }

    [Fact]
    public void TheBriefingTakesOnlyBoughtWeaponsAndHidesPlayWhileNoSlotHoldsOne()
    {
        // The m16 is bought so the main slot can cycle to it. Level 2's briefing starts with only
        // the pistol selected.
        MenuTests.StartWith(d => { Saves.Veteran(d, 2); d.weapons["m16"].isBought = true; });
        OpenBriefing();
        Assert.Equal(new[] { "pistol" }, Save().selectedWeapons);

        Player.Run("click MainMenuCanvas/Briefing/mainSlot/Next");
        Assert.Equal(new[] { "pistol", "m16" }, Save().selectedWeapons);

        // Cycling both slots away empties the selection, which must hide Play. The extra frame
        // lets the button update.
        Player.Run("click MainMenuCanvas/Briefing/secondarySlot/Next");
        Player.Run("click MainMenuCanvas/Briefing/mainSlot/Prev");
        Player.Run("frames 1");
        Assert.Empty(Save().selectedWeapons);
        Assert.False(Shown("MainMenuCanvas/Briefing/PlayButton"));

        // Details opens the market on the secondary slot's weapon, and Escape returns to the
        // briefing.
        Player.Run("click MainMenuCanvas/Briefing/secondarySlot/Details");
        Assert.Equal("SILENCER", Player.Text("MainMenuCanvas/Market/Details/Name"));
        Player.Run("key Escape");
        Player.Run("frames 1");
        Assert.True(Shown("MainMenuCanvas/Briefing"));
    }

    [Fact]
    public void GangAndGrenadesAreChosenWithinTheirCapsAndBoughtForMoneyOrAnAd()
    {
        MenuTests.StartWith(d => { Saves.Veteran(d, 2); d.setSoftMoneyAmount(2500); d.grenadeAmount = 20; });
        OpenBriefing();
        // Sixteen presses on each plus button stop at the caps: 2 of 2 gang and 15 of 20 grenades.
        for (int i = 0; i < 16; i++)
        {
            Player.Run("click MainMenuCanvas/Briefing/GangPlus");
            Player.Run("click MainMenuCanvas/Briefing/GrenadePlus");
        }
        Assert.Equal(("2/2", "15/20"), (Player.Text("MainMenuCanvas/Briefing/gangAmountLabel"), Player.Text("MainMenuCanvas/Briefing/grenadesAmountLabel")));

        // Money and ads raise the gang and grenade totals to 4 and 24 while the selections stay at
        // 2 and 15. All 2500 soft money is spent, and the pistol's ammo reaches 72.
        Player.Run("click MainMenuCanvas/Briefing/GetMoreGang");
        Player.Run("click MainMenuCanvas/BuyGangWindow/Panel/Button1");
        Player.Run("click MainMenuCanvas/Briefing/GangVideo");
        Player.Run("click MainMenuCanvas/Briefing/GetMoreGrenades");
        Player.Run("click MainMenuCanvas/BuyGrenadesWindow/Panel/Button1");
        Player.Run("click MainMenuCanvas/Briefing/GrenadesVideo");
        Player.Run("click MainMenuCanvas/Briefing/secondarySlot/MoreAmmo");
        Player.Run("click MainMenuCanvas/BuyAmmoWindow/Panel/Button1");
        Player.Run("click MainMenuCanvas/BuyAmmoWindow/Panel/Button2");
        Player.Run("click MainMenuCanvas/Briefing/secondarySlot/AmmoWindow/AmmoVideo");

        Assert.Equal(("2/4", "15/24", "72"), (Player.Text("MainMenuCanvas/Briefing/gangAmountLabel"), Player.Text("MainMenuCanvas/Briefing/grenadesAmountLabel"), Player.Text("MainMenuCanvas/Briefing/secondarySlot/AmmoWindow/Ammo")));
        GameData save = Save();
        Assert.Equal((0, 4, 24, 2, 15, 72), (save.getSoftMoneyAmount(), save.gangAmount, save.grenadeAmount, save.gangSelected, save.grenadeSelected, save.weapons["pistol"].ammo));
    }

    [Fact]
    public void ALootBoxIsOpenedCollectedAndUsedUpOnClosing()
    {
        // Two boxes and energy 1 to start; closing must use up exactly one box.
        MenuTests.StartWith(d => { d.lootBoxesAmount = 2; d.energy = 1; });
        Assert.Equal("2", Player.Text("MainMenuCanvas/LootBoxButton/Count"));
        Player.Run("click MainMenuCanvas/LootBoxButton");
        LootBoxItem[] boxes = Commands.Find("MainMenuCanvas/LootBox/Boxes").GetComponentsInChildren<LootBoxItem>();
        // Close stays hidden until every box in the set has been opened.
        foreach (LootBoxItem box in boxes)
        {
            Assert.False(Shown("MainMenuCanvas/LootBox/CloseButton"));
            Player.Run("click MainMenuCanvas/LootBox/Boxes/" + box.name);
        }
        Player.Run("click MainMenuCanvas/LootBox/CloseButton");

        Assert.Equal("1", Player.Text("MainMenuCanvas/LootBoxButton/Count"));
        GameData save = Save();
        Assert.Equal(1, save.lootBoxesAmount);
        // Each reward type won must show in the save compared with the start: energy 5, soft money
        // above 1500, hard money above 3, pistol ammo above 36, or any grenades. A type that was
        // not won must leave its value as it was.
        var won = boxes.Select(b => b.rewardType).ToList();
        Assert.Equal(won.Contains(LootBoxTypes.RewardType.energy), save.energy == 5);
        Assert.Equal(won.Contains(LootBoxTypes.RewardType.softmoney), save.getSoftMoneyAmount() > 1500);
        Assert.Equal(won.Contains(LootBoxTypes.RewardType.hardmoney), save.getHardMoneyAmount() > 3);
        Assert.Equal(won.Contains(LootBoxTypes.RewardType.ammo), save.weapons["pistol"].ammo > 36);
        Assert.Equal(won.Contains(LootBoxTypes.RewardType.grenades), save.grenadeAmount > 0);
    }

    [Fact]
    public void LootBoxRewardsFollowTheTablesWeights()
    {
        Player.Start();
        LootBoxController controller = On<LootBoxController>("MainMenuCanvas/LootBox");
        // 4400 draws are compared with weights of 75, 50, 35, 35 and 25 out of 220, within 0.03.
        // For example, energy should come out near 75/220, about 0.341.
        var counts = Enumerable.Range(0, 4400).Select(_ => controller.randomizeRewardType()).GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count() / 4400f);
        Assert.Equal(75 / 220f, counts[LootBoxTypes.RewardType.energy], 0.03f);
        Assert.Equal(50 / 220f, counts[LootBoxTypes.RewardType.softmoney], 0.03f);
        Assert.Equal(35 / 220f, counts[LootBoxTypes.RewardType.hardmoney], 0.03f);
        Assert.Equal(35 / 220f, counts[LootBoxTypes.RewardType.ammo], 0.03f);
        Assert.Equal(25 / 220f, counts[LootBoxTypes.RewardType.grenades], 0.03f);
    }
}
