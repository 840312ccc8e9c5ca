/*
 * Plays level 2 and checks combat in exact numbers: fire rate, damage per hit and per body part,
 * cover, shotgun pellets and reloads, rocket and grenade blasts, auto aim, and empty weapons. Each
 * test starts from a veteran save, enters the level from its briefing and calms the bots.
 * FoeInFront then pins a foe on the hero's fire ray, so every shot's hit and damage can be
 * predicted. Health, ammo counts, achievement counters and the save read back are then compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Player;

public class WeaponTests
{
    const string Controls = "Main/InGameCanvas/Controlls/";
    static CharacterMain Hero { get { return Level.Hero.GetComponent<CharacterMain>(); } }
    static MainInGameLogic.Achievements Done { get { return MainInGameLogic.GetInstance().mainAchievements; } }

    /// <summary>The bots calmed, a foe made to stand still on the hero's line of fire, at the distance, its body part (the root or a limb) on the line.</summary>
    static CharacterMain FoeInFront(float distance, int which = 0, string part = null)
    {
        Level.Calm();
        CharacterMain foe = Level.Foes()[which];
        // With its controller off and its body kinematic, the foe neither walks nor gets pushed
        // off the spot it is put on.
        foe.GetComponent<RootCharacterController>().enabled = false;
        foe.GetComponent<Rigidbody>().isKinematic = true;
        // The foe is set at the point lying the given distance along the hero's fire ray.
        Ray ray = ((RootCharacterController)Hero.cachedCharacterController).GetFireRay();
        Vector3 at = ray.origin + ray.direction * distance;
        // Without a part, the foe stands at that point's x and z at the hero's height. With a
        // part, the whole foe shifts by that child's offset from the point, so the child lies on
        // the ray.
        if (part == null)
            foe.transform.position = new Vector3(at.x, Level.Hero.transform.position.y, at.z);
        else
            foe.transform.position += at - foe.transform.SearchHierarchyForChild(part).position;
        return foe;
    }

    /// <summary>Level 2 with the weapons bought and three grenades owned, chosen at the briefing by its taps; the bots calmed.</summary>
    static void Armed(string[] bought, params string[] briefingTaps)
    {
        // Veteran boots once with level 2 open. The save is then edited and booted again in the
        // folder Start left in GAME_DATA_DIR, so the mission starts with the bought weapons and
        // grenades.
        Player.Veteran(2);
        Saves.Change(d =>
        {
            // Each bought weapon gets 100 rounds in all, and three grenades are owned.
            foreach (string w in bought) { d.weapons[w].isBought = true; d.weapons[w].ammo = 100; }
            d.grenadeAmount = 3;
        });
        Player.Start(dataDir: System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Player.StartMission(2, briefingTaps);
        Player.Run("wait 5");
        Level.Calm();
    }

    /// <summary>
    /// Holds the fire control down for the given seconds of game time, then releases it.
    /// </summary>
    static void Fire(float seconds)
    {
        Player.Run("touch " + Controls + "FireControl down 640 360");
        Player.Run("wait " + seconds);
        Player.Run("touch " + Controls + "FireControl up");
    }

    [Fact]
    public void HeldFireShootsAtTheWeaponsRateAndTheKillIsCountedAndLeavesLoot()
    {
        Player.Mission(2);
        CharacterMain foe = FoeInFront(3f, 0, "mixamorig:Hips");
        float health = foe.characterHealth;
        Weapon.WeaponResource gun = Hero.characterWeaponsSet.GetAmmo("gun");

        Fire(0.9f);
        // In 0.9 s the gun fires three hits, taking 3 × 25 = 75 health, and the clip shows 9
        // rounds.
        Assert.Equal(9, gun.rounds);
        Assert.Equal("9/24", Player.Text(Controls + "Reload/Text"));
        Assert.Equal(health - 3 * 25f, foe.characterHealth);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Flesh"));

        // One more second of fire kills the foe. It counts once as a kill and once as a gun kill,
        // and its XP goes to the level's tally.
        Fire(1f);
        Assert.True(foe.characterHealth <= 0);
        Assert.Equal(1, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoKills));
        Assert.Equal(1, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.KillWithGun));
        Assert.Equal(foe.expForKill, MainInGameLogic.GetInstance().cachedGameData.XPFromLevel);

        Player.Run("wait 1");
        // Exactly one money drop is expected, next to a dropped gun.
        LootItem money = Object.FindObjectsOfType<LootItem>().Single(l => l.moneyCount > 0);
        Assert.Contains(Object.FindObjectsOfType<LootItem>(), l => l.weaponName == "gun");
        int before = MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount;
        Level.Hero.transform.position = money.transform.position;
        Player.Run("frames 2");
        // The drop picked up by standing on it is destroyed, so it compares equal to null. Its
        // moneyCount field can still be read for the check that follows.
        Assert.True(money == null);
        Assert.Equal(before + money.moneyCount, MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount);
    }

    /// <summary>
    /// A hip hit takes 25 and a head hit 75, three times as much, and the head hit counts one
    /// headshot.
    /// </summary>
    [Fact]
    public void AHeadHitTakesThreeTimesTheDamageOfABodyHit()
    {
        Player.Mission(2);
        CharacterMain foe = FoeInFront(2f, 0, "mixamorig:Hips");
        float health = foe.characterHealth;
        Fire(0.1f);
        Assert.Equal(health - 25f, foe.characterHealth);

        // The same foe is shifted so that its head lies on the ray.
        FoeInFront(2f, 0, "head");
        Player.Run("wait 0.5");
        Fire(0.1f);
        Assert.Equal(health - 25f - 75f, foe.characterHealth);
        Assert.Equal(1, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoHeadshots));
    }

    [Fact]
    public void ACoverStopsTheShot()
    {
        Player.Mission(2);
        // A cover set 4 units along the same ray, halfway to a foe at 8, takes the shot, so the
        // foe's health is unchanged.
        CharacterMain foe = FoeInFront(8f);
        GameObject cover = GameObject.Find("Cover");
        Ray ray = ((RootCharacterController)Hero.cachedCharacterController).GetFireRay();
        cover.transform.position = ray.origin + ray.direction * 4f;
        float health = foe.characterHealth;
        Fire(0.1f);
        Assert.Equal(health, foe.characterHealth);
    }

    [Fact]
    public void TheShotgunFiresSevenPelletsAndReloadsShellByShell()
    {
        // The briefing tap and then ChangeWeapon leave the shotgun drawn.
        Armed(new[] { "shotgun" }, "mainSlot/Prev");
        Tap("ChangeWeapon");
        Player.Run("wait 3");
        Assert.Equal("shotGun", Hero.currentWeapon.weaponName);
        CharacterMain foe = FoeInFront(2f, 0, "mixamorig:Hips");
        // Healed to full, the foe loses 7 × 18 = 126 to a single shot: each of the seven pellets
        // hits for 18.
        foe.SetHealth(foe.maxCharacterHealth);
        float health = foe.characterHealth;
        Fire(0.1f);
        Assert.Equal(health - 7 * 18f, foe.characterHealth);

        Fire(1.8f);
        Weapon.WeaponResource shells = Hero.characterWeaponsSet.GetAmmo("shotGun");
        // Clip plus reserve stays at 97 through the reload: 3 + 94, then 4 + 93, then 6 + 91.
        // Shells move one at a time, one after 0.6 s and two more in the next second.
        Assert.Equal((3, 94), (shells.rounds, shells.allHavingrounds));
        Tap("Reload");
        Player.Run("wait 0.6");
        Assert.Equal((4, 93), (shells.rounds, shells.allHavingrounds));
        Player.Run("wait 1");
        Assert.Equal((6, 91), (shells.rounds, shells.allHavingrounds));
        Assert.Equal("6/91", Player.Text(Controls + "Reload/Text"));
    }

    [Fact]
    public void ARocketExplodesOnContactAndHarmsWhatIsInItsRadiusCountingTheBodiesOfTheBlast()
    {
        // The hero is moved 12 units to the right. The foes are then lined up on its ray at 10, 11
        // and 25 units, the second shifted one unit aside.
        Armed(new[] { "rocket" });
        Tap("ChangeWeapon");
        Player.Run("wait 3");
        Assert.Equal("rocketlauncher", Hero.currentWeapon.weaponName);
        Level.Hero.transform.position += Vector3.right * 12f;
        Player.Run("frames 1");
        CharacterMain first = FoeInFront(10f, 0), second = FoeInFront(11f, 1), far = FoeInFront(25f, 2);
        second.transform.position += Vector3.right;
        float health = far.characterHealth;
        Tap("Aim");
        Fire(0.1f);
        Player.Run("wait 1");

        // One blast kills both near foes, so both counters read 2. The far foe is untouched, and
        // no exception may be logged.
        Assert.True(first.characterHealth <= 0 && second.characterHealth <= 0);
        Assert.Equal(health, far.characterHealth);
        Assert.Equal(2, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.KillWithRLAtOneTime));
        Assert.Equal(2, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.ExplodeEnemy));
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("Exception"));
    }

    [Fact]
    public void AThrownGrenadeArcsExplodesAfterItsDelayAndWhatIsLeftIsSavedOnLeaving()
    {
        // Two GrenadePlus taps take two of the three owned grenades into the level.
        Armed(new string[0], "GrenadePlus", "GrenadePlus");
        Weapon.WeaponResource grenades = Hero.characterWeaponsSet.GetAmmo("throwweapon");
        Assert.Equal(2, grenades.allHavingrounds);
        // A grenade made ready by a reload is the one thrown.
        Hero.throwWeapon.Reload();
        Tap("Throw");
        Player.Run("wait 1");
        // After the throw the clip is empty and one grenade is left in reserve.
        Assert.Equal((0, 1), (grenades.rounds, grenades.allHavingrounds));
        Grenade grenade = Object.FindObjectOfType<Grenade>();
        // Above 2 units after one second and below 0.5 after two, the grenade flies in an arc.
        Assert.True(grenade.transform.position.y > 2f);
        Player.Run("wait 1");
        Assert.True(grenade.transform.position.y < 0.5f);

        CharacterMain foe = FoeInFront(1f);
        foe.transform.position = grenade.transform.position + Vector3.right * 2f;
        float health = foe.characterHealth;
        Player.Run("wait 1");
        // Three seconds after the throw, the foe two units away is still unharmed. By 4.5 s the
        // grenade is gone and the foe has lost 150.
        Assert.Equal(health, foe.characterHealth);
        Player.Run("wait 1.5");
        Assert.True(grenade == null);
        Assert.Equal(health - 150f, foe.characterHealth);
        // The blast's 150 kill the one foe in its radius.
        Assert.True(health <= 150f);
        Assert.Equal(1, Done.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime));

        // Leaving for the map through the pause menu stores the grenades: 3 owned, 1 thrown, 2
        // kept.
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/MapButton");
        Player.Run("click Main/InGameCanvas/ModalWindow/Panel/Yes");
        Player.Run("frames 60");
        GameData save = Save();
        Assert.Equal(2, save.grenadeAmount);
    }

    [Fact]
    public void AutoFireFillsTheAimIndicatorAndShootsAnAliveFoeInSightOnlyWhenSwitchedOn()
    {
        // With auto aim on, the aim tap fills the indicator partway within 0.2 s and then fires at
        // the foe in sight.
        Player.Mission(2);
        CharacterMain foe = FoeInFront(6f);
        float health = foe.characterHealth;
        Tap("Aim");
        Player.Run("wait 0.2");
        Assert.InRange(Commands.Find("Main/InGameCanvas/AimInfo").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.1f, 0.9f);
        Player.Run("wait 1");
        Assert.True(foe.characterHealth < health);

        // autoAim is turned off in the save before the mission is started again. The same aim tap
        // then leaves the foe unhurt.
        Saves.Change(d => d.autoAim = false);
        Player.StartMission(2);
        Player.Run("wait 5");
        foe = FoeInFront(6f);
        health = foe.characterHealth;
        Tap("Aim");
        Player.Run("wait 1");
        Assert.Equal(health, foe.characterHealth);
    }

    [Fact]
    public void AnEmptyClipAsksForAReloadAndAWeaponWithNoRoundsLeftIsSkipped()
    {
        Player.Veteran(2);
        // The uzi is bought with 31 rounds in all.
        Saves.Change(d => { d.weapons["uzi"].isBought = true; d.weapons["uzi"].ammo = 31; });
        Player.Start(dataDir: System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Player.StartMission(2);
        Player.Run("wait 5");
        Level.Calm();
        // ChangeWeapon draws the uzi, and four seconds of fire use up all 31, leaving clip and
        // reserve at 0. Further fire changes nothing.
        Tap("ChangeWeapon");
        Player.Run("wait 3");
        Weapon.WeaponResource uzi = Hero.characterWeaponsSet.GetAmmo("uzi");
        Fire(4f);
        Assert.Equal((0, 0), (uzi.rounds, uzi.allHavingrounds));
        Fire(0.5f);
        Assert.Equal((0, 0), (uzi.rounds, uzi.allHavingrounds));

        // With the uzi empty, changing weapon brings the gun back, and changing again skips the
        // uzi and keeps the gun.
        Tap("ChangeWeapon");
        Player.Run("wait 3");
        Assert.Equal("gun", Hero.currentWeapon.weaponName);
        Tap("ChangeWeapon");
        Player.Run("wait 3");
        Assert.Equal("gun", Hero.currentWeapon.weaponName);
    }
}
