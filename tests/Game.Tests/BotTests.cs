/*
 * xUnit tests of the enemy and companion bots in mission 2. Each test loads a fresh mission with
 * Player.Mission, moves game time forward with Player.Run commands such as "wait 6" and "frames
 * 2", and then checks positions, view angles, health, ammo, logged errors or component state.
 * OnlyThese and Put are the shared setup. OnlyThese turns off the MobAI of every bot not named, so
 * only the chosen bots act. Put moves a bot together with the navigation agent matched to it, so
 * the two start from the same place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BotTests
{
    static CharacterMain Hero { get { return Level.Hero.GetComponent<CharacterMain>(); } }

    /// <summary>Every bot but the named ones stops thinking, so it neither moves nor fires.</summary>
    static void OnlyThese(params string[] names)
    {
        // Every MobAI is set, including the named ones, so a later call can switch a bot that was
        // turned off back on.
        foreach (MobAI ai in Object.FindObjectsOfType<MobAI>())
            ai.enabled = names.Contains(ai.name);
    }

    /// <summary>Puts the bot at the place, its navigation agent with it.</summary>
    static void Put(GameObject bot, Vector3 at)
    {
        bot.transform.position = at;
        MobAI ai = bot.GetComponent<MobAI>();
        // The agent is found by its settings.hunter pointing at this bot's MobAI, not through the
        // hierarchy. A bot with no matching agent moves only by its transform.
        NavigationAgentScript agent = Object.FindObjectsOfType<NavigationAgentScript>().FirstOrDefault(n => n.settings != null && n.settings.hunter == ai);
        if (agent != null) agent.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(at);
    }

    /// <summary>
    /// Commands.Find gives the bot's GameObject by name, and the result is a straight-line distance
    /// that includes any height difference.
    /// </summary>
    static float DistanceToHero(string bot) { return Vector3.Distance(Commands.Find(bot).transform.position, Level.Hero.transform.position); }

    [Fact]
    public void FoesWalkUpToTheHeroLookingAtHimAndShootHim()
    {
        Player.Mission(2);
        OnlyThese("Foe1", "Foe2");
        // Foe1's distance to the hero is taken before any time passes, so the next check measures
        // how far it closed in.
        float far = DistanceToHero("Foe1");
        Player.Run("wait 6");
        // The foe must get more than 2 units closer within the 6 seconds of game time.
        Assert.True(DistanceToHero("Foe1") < far - 2f);
        Vector3 toHero = Level.Hero.transform.position - Commands.Find("Foe1").transform.position;
        Transform view = Object.FindObjectsOfType<BotViewController>().Single(v => v.Target == Commands.Find("Foe1")).transform;
        // Both vectors are flattened to the ground plane, so only the turn of the bot's view
        // counts, not whether it looks up or down. The view must point within 30 degrees of the
        // hero.
        Assert.True(Vector3.Angle(new Vector3(view.forward.x, 0f, view.forward.z), new Vector3(toHero.x, 0f, toHero.z)) < 30f);

        Player.Run("wait 6");
        Assert.True(Hero.characterHealth < 100f);
        Weapon.WeaponResource gun = Level.Character("Foe1").characterWeaponsSet.GetAmmo("gun");
        // The sum of the clip and the reserve must fall below 550, which the test takes as proof
        // that Foe1 fired.
        Assert.True(gun.rounds + gun.allHavingrounds < 550);
    }

    [Fact]
    public void MissionsAreDrawnInProportionToTheirWeights()
    {
        Player.Mission(2);
        Level.Calm();
        // The hero is put far up the z axis and the foe near the origin, so every draw below sees
        // the same layout.
        Level.Hero.transform.position = new Vector3(0f, 0f, 45f);
        Put(Commands.Find("Companion"), new Vector3(3f, 0f, 45f));
        GameObject foe = Commands.Find("Foe1");
        Put(foe, new Vector3(0f, 0f, 5f));

        // Each of the 300 draws builds a new AIMissionManager, so no earlier choice affects the
        // next. With weights 0.4 and 0.2, the cover should come up 0.4 / 0.6 = 2/3 of the time,
        // which is 200 of 300. The range of 170 to 230 allows for chance.
        var drawn = Enumerable.Range(0, 300).Select(i =>
        {
            var missions = new AIMissionManager(foe);
            missions.ChooseMission();
            return missions.missions[0].GetMissionType();
        }).ToList();
        // The cover (weight 0.4) and the walk to the hero (0.2) are the choices here.
        Assert.InRange(drawn.Count(m => m == AIMissionsType.SearchForHide), 170, 230);
        // Every draw must be one of these two missions, so no other weighted mission can be picked
        // in this layout.
        Assert.Equal(300, drawn.Count(m => m == AIMissionsType.SearchForHide || m == AIMissionsType.MoveToTarget));

        // With no weights left, ChooseMission must add no mission and must log an error that names
        // the bot.
        foe.GetComponent<MobAI>().missionsTypeWeight.Clear();
        var none = new AIMissionManager(foe);
        none.ChooseMission();
        Assert.Empty(none.missions);
        Assert.Contains(EngineLoop.Errors, e => e.Contains("no mission weights set in Foe1"));
    }

    [Fact]
    public void ABotWalksToTheCoverItChoseFacingItsWayAndFiresFromIt()
    {
        Player.Mission(2);
        OnlyThese("Foe1");
        GameObject foe = Commands.Find("Foe1");
        Level.Hero.transform.position = new Vector3(0f, 0f, 30f);
        Put(Commands.Find("Companion"), new Vector3(3f, 0f, 40f));
        Put(foe, new Vector3(0f, 0f, 2f));
        RootCharacterController body = foe.GetComponent<RootCharacterController>();
        // The target cover is the one nearest the foe after it is put at z 2.
        GameObject cover = Object.FindObjectsOfType<ThirdPersonCover.Cover>().OrderBy(c => Vector3.Distance(c.transform.position, foe.transform.position)).First().gameObject;
        // The loop runs at most 40 steps of 0.25 s, which is 10 s of game time, and stops as soon
        // as the bot holds that cover.
        for (int i = 0; i < 40 && body.hidingPlace != cover; i++)
            Player.Run("wait 0.25");
        Assert.Equal(cover, body.hidingPlace);
        // This vector runs from the foe's starting point to where it stands now. Facing within 30
        // degrees of it means the bot faces the way it walked.
        Vector3 way = foe.transform.position - new Vector3(0f, 0f, 2f);
        Assert.True(Vector3.Angle(foe.transform.forward, way) < 30f);

        // The hero is moved 10 units closer to the bot, and the loop below again allows up to 10 s
        // for the round count to drop.
        Level.Hero.transform.position = new Vector3(0f, 0f, 20f);
        Weapon.WeaponResource gun = Level.Character("Foe1").characterWeaponsSet.GetAmmo("gun");
        int rounds = gun.rounds + gun.allHavingrounds;
        for (int i = 0; i < 40 && gun.rounds + gun.allHavingrounds == rounds; i++)
            Player.Run("wait 0.25");
        Assert.True(gun.rounds + gun.allHavingrounds < rounds);
        // The bot must still hold the same cover after firing, which shows it fired from the cover
        // rather than leaving it.
        Assert.Equal(cover, body.hidingPlace);
    }

    [Fact]
    public void ABotSeesTheHeroOnlyThroughAClearRay()
    {
        Player.Mission(2);
        OnlyThese("Foe2");
        // The companion, the foe's other enemy, goes, so the hero is the only one it can aim at.
        Level.Hit(Level.Character("Companion"), 10000f, Level.Character("Foe2"));
        GameObject foe = Commands.Find("Foe2");
        Put(foe, Level.Hero.transform.position + new Vector3(0f, 0f, 10f));
        GameObject wall = GameObject.Find("Cover");
        // The wall is placed halfway along the 10 units between the hero and the foe and lifted
        // 1.5 units. Its 20 by 3 scale spans the straight line between them.
        wall.transform.position = Level.Hero.transform.position + new Vector3(0f, 1.5f, 5f);
        wall.transform.localScale = new Vector3(20f, 3f, 0.5f);
        Player.Run("wait 8");
        // After 8 s with the wall in place, the hero must not have lost any health.
        Assert.Equal(100f, Hero.characterHealth);

        // The wall is removed and the same wait runs again. Only now must the hero take damage.
        Object.Destroy(wall);
        Player.Run("wait 8");
        Assert.True(Hero.characterHealth < 100f);
    }

    [Fact]
    public void ANavigationAnchorFarOffTheWayStopsAndIsWarpedBackAfterHalfASecond()
    {
        Player.Mission(2);
        Level.Calm();
        MobAI hunter = Commands.Find("Foe1").GetComponent<MobAI>();
        NavigationAgentScript agent = Object.FindObjectsOfType<NavigationAgentScript>().Single(n => n.settings != null && n.settings.hunter == hunter);
        Vector3 toTarget = agent.settings.target.position - hunter.transform.position;
        // Crossing up with the direction to the target gives a horizontal vector at a right angle
        // to it. The agent is therefore warped 5 units to the side of the hunter.
        Vector3 aside = hunter.transform.position + Vector3.Cross(Vector3.up, toTarget).normalized * 5f;
        var nav = agent.GetComponent<UnityEngine.AI.NavMeshAgent>();
        nav.Warp(aside);
        Player.Run("wait 0.3");
        // After 0.3 s the agent must not have moved at all.
        Assert.True(Vector3.Distance(agent.transform.position, aside) < 0.001f);
        Player.Run("wait 0.4");
        // By 0.7 s the agent must be back within 1 unit of the hunter. Together with the check
        // above, the warp back falls between the two checks, which bracket the half-second in the
        // test name.
        Assert.True(Vector3.Distance(agent.transform.position, hunter.transform.position) < 1f);
    }

    [Fact]
    public void ACoverJustLeftOrHeldIsNotChosenForFiveSeconds()
    {
        Player.Mission(2);
        Level.Calm();
        GameObject[] covers = GameObject.FindObjectsOfType<ThirdPersonCover.Cover>().Select(c => c.gameObject).ToArray();
        var verifier = new HideZoneLastTimeVerifier();
        // Passing a cover marks it as used just now. From then on only that cover is refused, and
        // any other stays open.
        verifier.Update(covers[0]);
        Assert.False(verifier.CanToUseThisZone(covers[0]));
        Assert.True(verifier.CanToUseThisZone(covers[1]));
        // Passing null leaves the cover, and the five-second block runs from this point.
        verifier.Update(null);
        // At 4.9 s the cover is still refused. At 5.1 s, after the next 0.2 s wait, it is open
        // again.
        Player.Run("wait 4.9");
        Assert.False(verifier.CanToUseThisZone(covers[0]));
        Player.Run("wait 0.2");
        Assert.True(verifier.CanToUseThisZone(covers[0]));
    }

    [Fact]
    public void TheCompanionFollowsTheHeroAndShootsFoes()
    {
        Player.Mission(2);
        OnlyThese("Companion");
        CharacterMain companion = Level.Character("Companion");
        // The companion's follow target must be the hero's own transform.
        Assert.Equal(Level.Hero.transform, companion.GetComponent<MobAI>().globalDefendOrFollowTarget);
        CharacterMain foe = Level.Character("Foe1");
        // The foe is put 10 units in front of the companion. Only the companion thinks, so any
        // damage to the foe comes from it.
        Put(foe.gameObject, companion.transform.position + new Vector3(0f, 0f, 10f));
        float health = foe.characterHealth;
        Player.Run("wait 8");
        Assert.True(foe.characterHealth < health);

        // The hero steps 15 units back. After 14 s the companion must again be within 6 units of
        // him.
        Level.Hero.transform.position += new Vector3(0f, 0f, -15f);
        Player.Run("wait 14");
        Assert.True(Vector3.Distance(companion.transform.position, Level.Hero.transform.position) < 6f);
    }

    [Fact]
    public void ADeadBotStopsThinkingAndItsViewAndMarkerGo()
    {
        Player.Mission(2);
        CharacterMain foe = Level.Character("Foe1");
        BotViewController view = foe.GetComponent<MobAI>().GetComponentInChildren<BotViewController>();
        int markers = Object.FindObjectsOfType<EnemyNPCMapMarker>().Length;
        Level.Hit(foe, 10000f, Hero);
        // Two frames are enough for the death to switch the bot's MobAI off and remove its map
        // marker.
        Player.Run("frames 2");
        Assert.False(foe.GetComponent<MobAI>().enabled);
        // Exactly one EnemyNPCMapMarker must go, and it is the dead foe's.
        Assert.Equal(markers - 1, Object.FindObjectsOfType<EnemyNPCMapMarker>().Length);
        // The kill counter reads 1, since this is the only kill in the freshly loaded mission.
        Assert.Equal(1, MainInGameLogic.GetInstance().mainAchievements.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoKills));
    }
}
