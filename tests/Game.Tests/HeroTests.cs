/*
 * xUnit tests of the player's hero, driven as a player would drive him. They use touch commands on
 * the on-screen controls (down at a screen point, drag by a pixel delta, up), clicks on named
 * objects, and Player.Run waits that move game time forward. Most tests load mission 2 directly.
 * Some first change a save with Saves.Change, for example through TwoWeapons, then start the game
 * on that save and call StartMission. The assertions read positions, camera yaw and field of view,
 * health, ammo, labels, sounds and controller flags.
 */
using System.Linq;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

public class HeroTests
{
    /// <summary>
    /// Path prefix shared by every in-game control; each test adds the control's own name to it.
    /// </summary>
    const string Controls = "Main/InGameCanvas/Controlls/";

    static CharacterMain Hero { get { return Level.Hero.GetComponent<CharacterMain>(); } }

    /// <summary>The pistol and the uzi bought and taken into the mission.</summary>
    static void TwoWeapons(GameData data)
    {
        data.weapons["uzi"].isBought = true;
        // The list replaces the saved selection. Its order, pistol then uzi, is the slot order
        // that the weapon-cycle test expects.
        data.selectedWeapons = new System.Collections.Generic.List<string> { "pistol", "uzi" };
    }

    [Fact]
    public void TheJoystickWalksTheHeroAndReleasingItStopsHim()
    {
        Player.Mission(2);
        Vector3 start = Level.Hero.transform.position;
        // The spine's local rotation is recorded so the test can check that walking leaves no
        // lasting twist in the upper body.
        Transform spine = Level.Hero.transform.SearchHierarchyForChild("mixamorig:Spine2");
        Quaternion twist = spine.localRotation;
        Player.Run("touch " + Controls + "JoystickArea down 640 360");
        // A drag of 60 pixels straight up on the joystick pushes the hero forward along +z.
        Player.Run("touch " + Controls + "JoystickArea drag 0 60");
        Player.Run("wait 1");
        Vector3 walked = Level.Hero.transform.position;
        Player.Run("touch " + Controls + "JoystickArea up");
        Player.Run("wait 1");

        // One second of walking must cover between 3 and 4 units along z.
        Assert.InRange(walked.z - start.z, 3f, 4f);
        // In the second after release, the hero may drift less than 0.2 units.
        Assert.True((Level.Hero.transform.position - walked).magnitude < 0.2f);
        // The spine must be back within 1 degree of its starting pose.
        Assert.True(Vector3.Angle(spine.localRotation * Vector3.forward, twist * Vector3.forward) < 1f);
    }

    [Fact]
    public void DraggingTheLookAreaTurnsTheCameraThatFollowsTheHeroByTheSavedSensitivity()
    {
        Player.Mission(2);
        var camera = Object.FindObjectOfType<ThirdPersonCamera>();
        float yaw = camera.Horizontal;
        Player.Run("touch " + Controls + "AreaControl down 640 360");
        Player.Run("touch " + Controls + "AreaControl drag 320 0");
        Player.Run("frames 2");

        // A 320-pixel drag turns the yaw by 27 degrees. Mathf.Repeat wraps the expected value into
        // the 0 to 360 range, and the comparison is to 1 decimal place.
        Assert.Equal(Mathf.Repeat(yaw + 27f, 360f), camera.Horizontal, 1);
        Assert.True(Vector3.Distance(camera.transform.position, Level.Hero.transform.position) < 5f);
        Player.Run("click Main/InGameCanvas/GameMenu/PauseButton");
        Player.Run("click Main/InGameCanvas/GameMenu/GameMenuScreen/SettingsButton");
        // The sensitivity slider is set through the pause menu, which is closed again before the
        // next drag.
        Player.Run("set Main/InGameCanvas/SettingsScrollView/SensivitySlider 0.8");
        Player.Run("click Main/InGameCanvas/SettingsScrollView/Close");
        Player.Run("click Main/InGameCanvas/GameMenu/BackButton");
        Player.Run("touch " + Controls + "AreaControl drag 320 0");
        Player.Run("frames 2");
        // The same 320-pixel drag now turns 54 degrees, twice the first turn, so the turn per
        // pixel follows the new setting.
        Assert.Equal(Mathf.Repeat(yaw + 27f + 54f, 360f), camera.Horizontal, 1);
    }

    [Fact]
    public void TheHeroWalksOnUpAndHitsWhatIsInTheMiddleOfTheTurnedView()
    {
        Player.Mission(2);
        Level.Calm();
        Transform view = Object.FindObjectOfType<ThirdPersonCamera>().transform;
        Vector3 start = Level.Hero.transform.position;
        Player.Run("touch " + Controls + "AreaControl down 640 360");
        // At the 27 degrees per 320 pixels seen above, 1067 pixels is about 1067 × 27 / 320 ≈ 90
        // degrees. This turns the camera's forward from +z to +x.
        Player.Run("touch " + Controls + "AreaControl drag 1067 0");
        Player.Run("touch " + Controls + "AreaControl up");
        Player.Run("touch " + Controls + "JoystickArea down 640 360");
        Player.Run("touch " + Controls + "JoystickArea drag 0 60");
        Player.Run("wait 1");
        Player.Run("touch " + Controls + "JoystickArea up");
        // The walk must follow the turned view, within 5 degrees of +x.
        Assert.True(Vector3.Angle(Level.Hero.transform.position - start, Vector3.right) < 5f);

        CharacterMain foe = Level.Foes()[0];
        // The target point lies 8 units ahead of the camera along its flattened forward. The foe
        // is put there on the ground, in the middle of the view.
        Vector3 middle = view.position + Vector3.ProjectOnPlane(view.forward, Vector3.up).normalized * 8f;
        foe.transform.position = new Vector3(middle.x, 0f, middle.z);
        Player.Run("touch " + Controls + "FireControl down 640 360");
        Player.Run("frames 3");
        Assert.True(foe.characterHealth < foe.maxCharacterHealth);
    }

    [Fact]
    public void AimingZoomsTheCameraAndMakesTheShotsMoreAccurate()
    {
        Player.Mission(2);
        Tap("Aim");
        Player.Run("wait 1");

        Assert.True(Hero.cachedCharacterController.playerAiming);
        // After 1 s of aiming, the main camera's field of view must have narrowed to 25.
        Assert.Equal(25f, Object.FindObjectOfType<MainCameraLogic>().GetComponent<Camera>().fieldOfView);
        Assert.True(Hero.GetComponent<CharacterMotor>().IsZoomed);
        Tap("Aim");
        Assert.False(Hero.cachedCharacterController.playerAiming);
    }

    [Fact]
    public void ReloadFillsTheClipFromTheReserve()
    {
        Player.Mission(2);
        Weapon.WeaponResource gun = Hero.characterWeaponsSet.GetAmmo("gun");
        // With 2 rounds left in the clip, the reload must top the clip up to 12 by taking 10 from
        // the reserve, which leaves 14.
        gun.rounds = 2;
        Tap("Reload");

        // The label shows the clip and the reserve as clip/reserve.
        Assert.Equal(12, gun.rounds);
        Assert.Equal(14, gun.allHavingrounds);
        Assert.Equal("12/14", Player.Text(Controls + "Reload/Text"));
    }

    [Fact]
    public void TheHideControlIsOfferedNearCoverAndTakesTheHeroIntoItAndOut()
    {
        Player.Mission(2);
        // At the start no cover is near, so the Hide control's image is off.
        Assert.False(Commands.Find(Controls + "Hide").GetComponent<Image>().enabled);
        Player.Run("touch " + Controls + "JoystickArea down 640 360");
        Player.Run("touch " + Controls + "JoystickArea drag 0 60");
        Player.Run("wait 2");
        Player.Run("touch " + Controls + "JoystickArea up");
        Player.Run("frames 10");
        // After 2 s of walking forward and 10 more frames, the hero is near cover and the Hide
        // image is on.
        Assert.True(Commands.Find(Controls + "Hide").GetComponent<Image>().enabled);

        Tap("Hide");
        Player.Run("wait 2");
        Assert.True(Hero.cachedCharacterController.amIHiding);
        Tap("Hide");
        Player.Run("wait 2");
        Assert.False(Hero.cachedCharacterController.amIHiding);

        // A cover with no fire anchor still gives the controls back; its zone leaving the hidden
        // hero stands him up again.
        CapsuleCollider capsule = Level.Hero.GetComponent<CapsuleCollider>();
        Object.Destroy(Hero.cachedCharacterController.hidingPlace.transform.Find("ShootAnchor").gameObject);
        Player.Run("frames 1");
        Tap("Hide");
        Player.Run("wait 2");
        // Even without the anchor, the hero must be hidden and the Reload control must be enabled.
        Assert.True(Hero.cachedCharacterController.amIHiding && Player.On<Controller>(Controls + "Reload").GetEnabled());
        // The capsule is 1 unit high while the hero hides and 1.8 units high once he stands. The
        // check at the end uses this difference.
        Assert.Equal(1f, capsule.height);
        Hero.cachedCharacterController.hidingPlace.transform.position += Vector3.right * 20f;
        Player.Run("wait 2");
        Assert.False(Hero.cachedCharacterController.amIHiding);
        Assert.Equal(1.8f, capsule.height);
    }

    [Fact]
    public void AFootSetDownAgainSoundsAStep()
    {
        Player.Mission(2);
        foreach (string clip in new[] { "footstep1", "footstep2" })
            ((AudioClip)ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/" + clip)).length = 1f;
        AudioSource feet = Level.Hero.transform.Find("Feet").GetComponent<AudioSource>();
        // Raising the right toe by 0.5 units lifts the foot, so no step sounds in that frame.
        Level.Hero.transform.SearchHierarchyForChild("mixamorig:RightToeBase").position += Vector3.up * 0.5f;
        Player.Run("frames 1");
        Assert.False(feet.isPlaying);
        // The rig's pose sets the foot down again.
        Player.Run("frames 1");
        Assert.True(feet.isPlaying);
    }

    [Fact]
    public void DamageLowersTheHealthAndItsBarAndTellsTheIndicator()
    {
        Player.Mission(2);
        CharacterMain foe = Level.Foes()[0];
        Level.Hit(Hero, 30f, foe);

        // A 30-point hit takes the hero from 100 to 70.
        Assert.Equal(70f, Hero.characterHealth);
        // The health bar's fill must be 70 / 100 = 0.7, checked to 3 decimal places.
        Assert.Equal(0.7f, Commands.Find("Main/InGameCanvas/HUD/HealthBar/healthFill").GetComponent<Image>().fillAmount, 3);
        // The damage indicator records the foe's current weapon as the sender, not the foe itself.
        Assert.Contains(foe.currentWeapon.gameObject, Object.FindObjectOfType<bl_IndicatorManager>().indicatedSenders);
    }

    [Fact]
    public void AKnockedOutCompanionGetsUpAfterTheDelay()
    {
        Player.Mission(2);
        Level.Calm();
        CharacterMain companion = Level.Character("Companion");
        Level.Hit(companion, 10000f, Level.Foes()[0]);
        Player.Run("wait 1");
        // One second after the hit, the companion is Inactive rather than destroyed.
        Assert.Equal(CharacterStates.Inactive, companion.GetCurrentCharacterState());

        Player.Run("wait 17");
        // After 18 s in all, the companion is Active again and back at full health.
        Assert.Equal(CharacterStates.Active, companion.GetCurrentCharacterState());
        Assert.Equal(companion.maxCharacterHealth, companion.characterHealth);
    }

    [Fact]
    public void TheFeetPlayTheirStepOnTheGround()
    {
        Player.Mission(2);
        AudioSource feet = Level.Hero.GetComponentInChildren<FootStep>().GetComponent<AudioSource>();
        foreach (string step in new[] { "footstep1", "footstep2" })
            ((AudioClip)ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/" + step)).length = 1f;
        // Lifting the whole hero 0.3 units keeps both feet off the ground for 3 frames, so no step
        // plays.
        Level.Hero.transform.position += Vector3.up * 0.3f;
        Player.Run("frames 3");
        Assert.False(feet.isPlaying);
        Level.Hero.transform.position -= Vector3.up * 0.3f;
        Player.Run("frames 1");
        // One frame after the hero is lowered back, a step is playing.
        Assert.True(feet.isPlaying);
    }

    [Fact]
    public void ADeadBodyIsRemovedOnceOutOfView()
    {
        Player.Mission(2);
        CharacterMain foe = Level.Foes()[0];
        Level.Hit(foe, 10000f, Hero);
        Player.Run("wait 2");
        // The body is still there 2 s after death while it is in view. Unity's overloaded == makes
        // a destroyed object compare equal to null.
        Assert.False(foe == null);

        Player.Run("touch " + Controls + "AreaControl down 640 360");
        // A 640-pixel drag turns the camera about 54 degrees at the rate seen above, which takes
        // the body out of view.
        Player.Run("touch " + Controls + "AreaControl drag 640 0");
        Player.Run("wait 2");
        Assert.True(foe == null);
    }

    [Fact]
    public void TheFireControlDoesNothingWhileTheControlsAreLockedDuringAWeaponChange()
    {
        Player.Veteran(2);
        Saves.Change(TwoWeapons);
        Player.Start(dataDir: System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Player.StartMission(2);
        Player.Run("wait 5");
        Level.Calm();
        Weapon.WeaponResource uzi = Hero.characterWeaponsSet.GetAmmo("uzi");
        int full = uzi.rounds;

        Tap("ChangeWeapon");
        // The fire control is pressed 5 frames into the weapon change, while the controls are
        // still locked.
        Player.Run("frames 5");
        Player.Run("touch " + Controls + "FireControl down 640 360");
        Player.Run("wait 1");
        Player.Run("touch " + Controls + "FireControl up");
        Player.Run("wait 3");
        Assert.Equal("uzi", Hero.currentWeapon.weaponName);
        // The change still ends on the uzi, and the clip is untouched, so the held fire did
        // nothing.
        Assert.Equal(full, uzi.rounds);

        Player.Run("touch " + Controls + "FireControl down 640 360");
        Player.Run("wait 0.5");
        Player.Run("touch " + Controls + "FireControl up");
        // Once the change is over, half a second of fire spends uzi rounds.
        Assert.True(uzi.rounds < full);
    }

    [Fact]
    public void TheStickCountsOnlyPastItsDeadZonesAndAtFullSpeed()
    {
        Player.Mission(2);
        var hero = (PlayerCharacterController)Hero.cachedCharacterController;
        Vector3 start = Level.Hero.transform.position;
        // Both axes of this input lie inside the dead zones, so the hero must not move at all.
        hero.SetMoveVector(new Vector2(0.35f, 0.05f));
        Player.Run("wait 1");
        Assert.Equal(start, Level.Hero.transform.position);

        hero.SetMoveVector(new Vector2(0.5f, 0f));
        Player.Run("wait 1");
        // Half deflection on x still moves the hero by the full moveSpeed.x in one second,
        // compared to 1 decimal place.
        Assert.Equal(hero.moveSpeed.x, Level.Hero.transform.position.x - start.x, 1);
    }

    [Fact]
    public void WeaponsCycleInSlotOrderSkippingTheGrenadeAndWrapAround()
    {
        Player.Veteran(2);
        Saves.Change(d =>
        {
            TwoWeapons(d);
            d.weapons["rocket"].isBought = true;
            d.weapons["rocket"].ammo = 3;
            d.selectedWeapons.Add("rocket");
            // Two grenades are owned and selected, so the test can show that the cycle passes over
            // them.
            d.grenadeAmount = d.grenadeSelected = 2;
            d.setGrenadesAmount();
        });
        Player.Start(dataDir: System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Player.StartMission(2);
        Player.Run("wait 5");
        Level.Calm();

        var names = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 3; i++)
        {
            Tap("ChangeWeapon");
            Player.Run("wait 3");
            names.Add(Hero.currentWeapon.weaponName + " " + Commands.Find(Controls + "Reload/WeaponIcon").GetComponent<Image>().sprite.name);
        }
        // Each step shows the weapon's name and its icon sprite in the Reload control. The third
        // step wraps back to gun, the starting weapon, without ever selecting the grenade.
        Assert.Equal(new[] { "uzi uzi", "rocketlauncher rocketlauncher", "gun gun" }, names);
    }

    [Fact]
    public void AnEmptyStartWeaponLeavesTheHeroUnarmedOrTakesTheFirstUsableOne()
    {
        string save = Player.Veteran(2);
        // The saved pistol is left with 0 ammo, and it is the only selected weapon.
        Saves.Change(d => d.weapons["pistol"].ammo = 0);
        Player.Start(dataDir: save);
        Player.StartMission(2);
        Player.Run("wait 5");
        // With only an empty start weapon, the hero has no current weapon, and the Throw label
        // reads 0.
        Assert.Null(Hero.currentWeapon);
        Assert.Equal("0", Player.Text(Controls + "Throw/Text"));
        Tap("ChangeWeapon");
        Player.Run("wait 1");
        // Changing weapon while unarmed must log no exception.
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("Exception"));

        Saves.Change(TwoWeapons);
        Player.Start(dataDir: save);
        Player.StartMission(2);
        Player.Run("wait 5");
        // The pistol is still empty, so the first usable selected weapon, the uzi, is taken
        // instead.
        Assert.Equal("uzi", Hero.currentWeapon.weaponName);
    }

    [Fact]
    public void ARevivedHeroTakesNoDamageForSixSeconds()
    {
        Player.Mission(2);
        Level.Calm();
        CharacterMain foe = Level.Foes()[0];
        Level.Hit(Hero, 1000f, foe);
        Player.Run("frames 30");
        Player.Run("click Main/InGameCanvas/DeadPanel(Clone)/DeadModalWindow/ContinueBut");
        Player.Run("wait 2");
        // The first 10-point hit comes 2 s after the Continue click, and the next one comes 6.5 s
        // after it.
        Level.Hit(Hero, 10f, foe);
        Player.Run("wait 4.5");
        Level.Hit(Hero, 10f, foe);
        // Health must still be 25 after both hits. Only the hit 8.5 s after the click must lower
        // it.
        Assert.Equal(25f, Hero.characterHealth);
        Player.Run("wait 2");
        Level.Hit(Hero, 10f, foe);
        Assert.True(Hero.characterHealth < 25f);
    }

    [Fact]
    public void TheFirstLevelNeverTakesTheHeroBelowHalfHealthAndHealingStopsAtTheMaximum()
    {
        Player.Start();
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("wait 5");
        Player.Run("click Comics/ComicsCanvas/Skip");
        Player.Run("wait 1");
        Assert.Equal("Getto_1lvl_new", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Level.Hit(Hero, 1000f, Level.Foes()[0]);
        // On the first level, a 1000-point hit leaves the hero at exactly half of his maximum
        // health.
        Assert.Equal(Hero.maxCharacterHealth / 2f, Hero.characterHealth);

        Hero.AddHealth(1000f);
        // Healing 1000 points stops at the maximum.
        Assert.Equal(Hero.maxCharacterHealth, Hero.characterHealth);
    }
}
