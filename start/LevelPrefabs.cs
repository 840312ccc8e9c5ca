// The level's prefabs (the start's stand-in for prefab files) and the ResourceManager tree that
// serves them with the art the code asks for (blank placeholders): the hero, the foe and the
// companion; the weapons with their projectiles, effects, loot and markers; the level's panels.
using System;
using System.Collections.Generic;
using System.Linq;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class LevelPrefabs
{
    /// <summary>
    /// Cache of built prefabs, keyed by the name passed to Prefab rather than by the object's own
    /// name, so two calls with the same key share one asset even if their build functions differ.
    /// </summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    /// <summary>Built once, as an asset: no scene, no messages, until it is instantiated.</summary>
    static GameObject Prefab(string name, Func<GameObject> build, Action<GameObject> afterFill = null)
    {
        // Unity's == treats a destroyed object as null, so an entry whose prefab was destroyed is
        // rebuilt here instead of being handed out.
        if (!built.TryGetValue(name, out GameObject prefab) || prefab == null)
        {
            prefab = Resources.BuildAsset(() =>
            {
                // afterFill runs only after Filler.Fill, so it can change or remove what filling
                // put on the object; NoTargets dereferences the AI's targets and so depends on
                // this order.
                GameObject go = build();
                Filler.Fill(go);
                afterFill?.Invoke(go);
                return go;
            });
            // Assigning by key also replaces a destroyed entry in place.
            built[name] = prefab;
        }
        return prefab;
    }

    /// <summary>
    /// Each name drives every per-weapon path below and WeaponPrefab's choice of component; the
    /// mixed-case "shotGun" also decides which of two clashing audio entries survives.
    /// </summary>
    static readonly string[] gameWeapons = { "gun", "silencer", "tes9", "uzi", "m16", "ak47", "rifle", "shotGun", "throwweapon", "rocketlauncher" };

    /// <summary>
    /// Prefabs come from the shared cache, so every level's manager holds the same prefab assets;
    /// Art has no cache, so each call here makes new placeholder art.
    /// </summary>
    public static void FillResources(ResourceManager manager)
    {
        var root = manager.resourceItems;
        Add(root, "Prefabs/Character/MainHero", Hero());
        Add(root, "Prefabs/Character/Companion", Companion());
        foreach (string weapon in gameWeapons)
        {
            Add(root, "weaponprefabs/" + weapon, WeaponPrefab(weapon));
            Add(root, "prefabs/weapon_effects/" + weapon + "_effect", Prefab(weapon + "_effect", () => new GameObject(weapon + "_effect")));
            Add(root, "prefabs/loot/" + weapon, Loot(weapon));
            Add(root, "gui/controls/weaponIcons/" + weapon, Art<Sprite>(weapon));
            Add(root, "audio/weapons/" + weapon + "_shot", Art<AudioClip>(weapon + "_shot"));
            Add(root, "audio/weapons/" + weapon + "_reload", Art<AudioClip>(weapon + "_reload"));
            // Clip and weapon are joined with no separator, e.g. "reload" and "ak47" give
            // "animations/reloadak47".
            foreach (string clip in new[] { "shoot", "reload", "pullout", "idle" })
                Add(root, "animations/" + clip + weapon, Art<AnimationClip>(clip + weapon));
        }
        // Grenade and rocket sit beside the weapons in the tree but are not in gameWeapons, so
        // they get no loot, icon, sound or animation entries.
        Add(root, "weaponprefabs/grenade", Projectile<Grenade>("grenade"));
        Add(root, "weaponprefabs/rocket", Projectile<Rocket>("rocket"));
        Add(root, "prefabs/explosion1", Prefab("explosion1", () => new GameObject("explosion1")));
        Add(root, "prefabs/loot/money", Loot("money"));
        Add(root, "prefabs/markers/enemy", Marker("enemy"));
        Add(root, "prefabs/markers/ally", Marker("ally"));
        foreach (string clip in new[] { "hideVert", "idleVert", "unhideVert", "hideHor", "idleHor", "unhideHor" })
            Add(root, "animations/basehide/" + clip, Art<AnimationClip>(clip));
        // Add matches names case-insensitively and keeps the first leaf, so
        // "audio/weapons/shotgun_shot" lands on the "shotGun_shot" node added in the weapon loop,
        // and the clip made here is dropped.
        foreach (string sound in new[] { "weapons/deploy1", "weapons/deploy2", "weapons/shotgun_shot", "misc/clicksound", "footsteps/footstep1", "footsteps/footstep2" })
            Add(root, "audio/" + sound, Art<AudioClip>(sound));
        foreach (string control in new[] { "action", "aim", "reload", "weaponchange", "hide", "throw" })
            Add(root, "gui/controls/" + control + "/active", Art<Sprite>(control + "_active"));
        foreach (string icon in new[] { "ok", "1", "2", "3", "4", "5", "6", "7", "8", "10", "11", "12", "13", "14", "15" })
            Add(root, "achievementIcons/" + icon, Art<Sprite>(icon));
        Add(root, "gui/panels/deadpanel", DeadPanel());
        Add(root, "gui/panels/levelcompletepanel", LevelCompletePanel());
        Add(root, "gui/panels/bossinfopanel", BossPanel());
        // The upper-case path merges into the "gui" and "panels" nodes made two lines up, because
        // names are compared ignoring case.
        Add(root, "GUI/Panels/InGameConnectionErrorWindowPrefab", ConnectionWindow());
        // Impacts bypass the tree: a factory is registered under "impacts/" plus the enum name,
        // e.g. "impacts/Metall", and the lambda only calls Prefab, and so builds the prefab, when
        // the factory is first used.
        foreach (Impacts.ImpactType type in new[] { Impacts.ImpactType.Flesh, Impacts.ImpactType.Dirt, Impacts.ImpactType.Wood, Impacts.ImpactType.Metall })
            Resources.RegisterPrefab("impacts/" + type, () => Prefab("impact" + type, () => new GameObject(type.ToString(), typeof(ParticleSystem), typeof(AudioSource), typeof(ImpactSound)),
                go => go.GetComponent<ImpactSound>().sounds = new[] { Art<AudioClip>("impact" + type) }));
    }

    /// <summary>Puts the object at the path of the tree, making the nodes on the way.</summary>
    static void Add(ResourceManager.ResourceUnorderedItem root, string path, UnityEngine.Object item)
    {
        // Each segment is one level of the tree, e.g. "prefabs/loot/money" walks or creates
        // "prefabs", then "loot", then "money".
        string[] parts = path.Split('/');
        ResourceManager.ResourceUnorderedItem node = root;
        for (int i = 0; i < parts.Length; i++)
        {
            // An existing child with the same name in any case is reused, so paths that share a
            // prefix share their nodes.
            var next = node.resourceList.FirstOrDefault(n => string.Equals(n.resourceName, parts[i], StringComparison.OrdinalIgnoreCase));
            if (next == null)
            {
                // Only the last segment carries the item; nodes on the way hold null. If the whole
                // path already exists, nothing is created and the new item is discarded, so the
                // first item added at a path wins.
                next = new ResourceManager.ResourceUnorderedItem(parts[i], i == parts.Length - 1 ? item : null);
                node.resourceList.Add(next);
            }
            node = next;
        }
    }

    static T Art<T>(string name) where T : UnityEngine.Object
    {
        // The true argument lets Activator use a non-public parameterless constructor; the result
        // is a blank object of the requested type with only its name set.
        var art = (T)Activator.CreateInstance(typeof(T), true);
        art.name = name;
        return art;
    }

    // ---------- characters ----------

    /// <summary>A character's body: capsule and rigidbody at the root, the rig's bones, the aim anchor.</summary>
    static GameObject Body(string name, params Type[] components)
    {
        // Components are added in this order: the fixed base set, then the caller's (which must
        // include the Animator and the controller that the lookups below use), then the motor,
        // animation, ragdoll and audio set.
        var go = new GameObject(name, new[] { typeof(Rigidbody), typeof(CapsuleCollider), typeof(ColliderImpact), typeof(CharacterMain) }.Concat(components)
            .Concat(new[] { typeof(AnimationController), typeof(CharacterMotor), typeof(RagDollPhysX), typeof(AudioSource) }).ToArray());
        var capsule = go.GetComponent<CapsuleCollider>();
        // Centre 0.9 with height 1.8 puts the capsule's bottom at y 0, so the root transform is at
        // the feet and a character placed at y 0 stands on the floor.
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        // A zero maximum angular velocity keeps physics from spinning the body; turning comes from
        // the controller's rotateSpeed.
        go.GetComponent<Rigidbody>().maxAngularVelocity = 0f;
        Animator animator = go.GetComponent<Animator>();
        // Layer index 1 is the second name given, ActionUpLayer; every state, behaviour and event
        // below is placed on it, and full weight lets it act over the base layer.
        animator.SetLayers("BaseLayerBottom", "ActionUpLayer", "Kinematic");
        animator.SetLayerWeight(1, 1f);
        animator.SetStateMotion("Action", 1, "emptyAction", "SpeedMultiplier");
        animator.SetStateMotion("IdleTopBodyPart", 1, "emptyIdle", "SpeedMultiplier");
        animator.AddStateBehaviour("Action", 1, ScriptableState<ActionAnimation>());
        animator.AddStateBehaviour("IdleTopBodyPart", 1, ScriptableState<IdleAnimation>());
        animator.AddStateBehaviour("IdleTopBodyPart", 1, ScriptableState<BeginNoneState>());
        // OnThrowApogee is raised halfway (normalized time 0.5) through the Throw state on the
        // upper layer.
        animator.AddStateEvent("Throw", 1, 0.5f, "OnThrowApogee");
        var root = go.GetComponent<RootCharacterController>();
        root.moveSpeed = new Vector2(2.5f, 3.5f);
        root.rotateSpeed = 360f;
        // The direction anchor is at head height, 1.5 m; the camera points are relative to it, so
        // the normal camera sits at (0.5, 1.7, -2.5) from the feet: right, slightly up and behind.
        GameObject anchor = Go(go, "DirectionAnchor");
        anchor.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        Go(anchor, "RequestedCameraAnchor").transform.localPosition = new Vector3(0.5f, 0f, 2f);
        Go(anchor, "NormalCameraPosition").transform.localPosition = new Vector3(0.5f, 0.2f, -2.5f);
        // Hips at y 1 with toes at -1 below them puts both toe bones at floor level, 0.15 m either
        // side of the centre line.
        GameObject hips = Go(go, "mixamorig:Hips");
        hips.transform.localPosition = new Vector3(0f, 1f, 0f);
        GameObject spine = Go(Go(hips, "mixamorig:Spine"), "mixamorig:Spine2");
        GameObject hand = Go(spine, "mixamorig:RightHand");
        Go(hand, "weapon_end").transform.localPosition = new Vector3(0.3f, 0.3f, 0.3f);
        GameObject head = Go(spine, "head", typeof(SphereCollider), typeof(ColliderImpact));
        // The body's collider and the head's sphere are both Flesh, so hits on either pick the
        // flesh impact.
        go.GetComponent<ColliderImpact>().impactType = head.GetComponent<ColliderImpact>().impactType = Impacts.ImpactType.Flesh;
        head.transform.localPosition = new Vector3(0f, 0.65f, 0f);
        head.GetComponent<SphereCollider>().radius = 0.15f;
        Go(hips, "mixamorig:LeftToeBase").transform.localPosition = new Vector3(-0.15f, -1f, 0f);
        Go(hips, "mixamorig:RightToeBase").transform.localPosition = new Vector3(0.15f, -1f, 0f);
        return go;
    }

    static StateMachineBehaviour ScriptableState<T>() where T : StateMachineBehaviour
    {
        // Creates the behaviour with its non-public parameterless constructor allowed, cast back
        // to the base type the animator calls take.
        return (T)Activator.CreateInstance(typeof(T), true);
    }

    public static GameObject Hero()
    {
        return Prefab("MainHero", () =>
        {
            // Animator comes first among the caller's components so Body's Animator lookup finds
            // it; the player controller supplies the root controller Body configures.
            GameObject go = Body("MainHero", typeof(Animator), typeof(PlayerCharacterController), typeof(AutoFire));
            Go(go, "Feet", typeof(AudioSource), typeof(FootStep));
            var main = go.GetComponent<CharacterMain>();
            main.myType = CharacterType.MainHero;
            main.myFraction = Fraction.Friendly;
            return go;
        });
    }

    static GameObject Bot(string name, Fraction fraction, Type controller, params Type[] more)
    {
        // The Animator is passed for Body's lookups; the controller type is the caller's, so
        // enemies and companions differ only in it, the extra components and the fields set
        // afterwards.
        GameObject go = Body(name, new[] { typeof(Animator), controller, typeof(MobAI), typeof(DebugBotBornComp) }.Concat(more).ToArray());
        var main = go.GetComponent<CharacterMain>();
        main.myType = CharacterType.NPC;
        main.myFraction = fraction;
        Go(go, "NavigationAnchor", typeof(UnityEngine.AI.NavMeshAgent), typeof(NavigationAgentScript));
        Go(go, "Cone");
        // A bot's view is its eyes: every framing sits on the body at eye height.
        var eyes = new CameraStates();
        // GetFields with no flags returns the public fields, and each one is set to the same
        // eye-height state at 1.6 m, whatever framings CameraStates declares.
        foreach (var state in typeof(CameraStates).GetFields()) state.SetValue(eyes, new CameraState(0f, 1.6f, 0f));
        Go(go, "BotView", typeof(BotViewController)).GetComponent<BotViewController>().States = eyes;
        GameObject bar = Go(go, "healthBar");
        bar.transform.localPosition = new Vector3(0f, 2.1f, 0f);
        Go(bar, "bar");
        var ai = go.GetComponent<MobAI>();
        // The AI keeps between 2 and 6 m from what it defends or follows.
        ai.maxDistanceFromDefendTarget = 6f;
        ai.minDistanceFromDefendTarget = 2f;
        return go;
    }

    /// <summary>A bot's targets (and its debug aim) are empty in its prefab: the AI finds them in the level.</summary>
    static void NoTargets(GameObject bot)
    {
        var ai = bot.GetComponent<MobAI>();
        var root = bot.GetComponent<RootCharacterController>();
        // DestroyImmediate removes the objects before the prefab is cached; Unity's deferred
        // Destroy would leave them in the stored asset until the end of the frame.
        UnityEngine.Object.DestroyImmediate(ai.aimTarget.gameObject);
        UnityEngine.Object.DestroyImmediate(ai.globalDefendOrFollowTarget.gameObject);
        UnityEngine.Object.DestroyImmediate(root.DebugAim);
        // The fields are cleared as well so the prefab holds plain nulls rather than references to
        // destroyed objects.
        ai.aimTarget = ai.globalDefendOrFollowTarget = null;
        root.DebugAim = null;
    }

    static AIMissionManager.MissionsTypeWeight Weight(AIMissionsType type, float weight)
    {
        return new AIMissionManager.MissionsTypeWeight { _type = type, weight = weight };
    }

    public static GameObject Enemy()
    {
        return Prefab("Enemy", () =>
        {
            GameObject go = Bot("Enemy", Fraction.Foe, typeof(RootCharacterController));
            // Mission weights sum to 1.0: hiding and shooting 0.4 each, moving to target 0.2.
            go.GetComponent<MobAI>().missionsTypeWeight = new List<AIMissionManager.MissionsTypeWeight>
            {
                Weight(AIMissionsType.SearchForHide, 0.4f), Weight(AIMissionsType.TargetShoot, 0.4f), Weight(AIMissionsType.MoveToTarget, 0.2f),
            };
            return go;
        }, NoTargets);
    }

    public static GameObject Companion()
    {
        return Prefab("Companion", () =>
        {
            GameObject go = Bot("Companion", Fraction.Friendly, typeof(CompanionCharacterController), typeof(CompanionAI));
            // The companion's weights also sum to 1.0, with idling in place of hiding.
            go.GetComponent<MobAI>().missionsTypeWeight = new List<AIMissionManager.MissionsTypeWeight>
            {
                Weight(AIMissionsType.MoveToTarget, 0.4f), Weight(AIMissionsType.TargetShoot, 0.4f), Weight(AIMissionsType.Idle, 0.2f),
            };
            return go;
        }, NoTargets);
    }

    // ---------- weapons ----------

    static GameObject WeaponPrefab(string weapon)
    {
        return Prefab("weapon_" + weapon, () =>
        {
            // Only three names get their own class; every other name, e.g. "uzi" or "m16", becomes
            // a Rifle. Gun is added to every weapon.
            Type kind = weapon == "shotGun" ? typeof(ShotGun) : weapon == "rocketlauncher" ? typeof(RocketLauncher) : weapon == "throwweapon" ? typeof(ThrowWeapon) : typeof(Rifle);
            var go = new GameObject(weapon, kind, typeof(Gun));
            go.GetComponent<WeaponBase>().weaponName = weapon;
            // Every weapon but the throw weapon gets a fire point half a metre in front of it.
            if (weapon != "throwweapon") Go(go, "firepoint").transform.localPosition = new Vector3(0f, 0f, 0.5f);
            return go;
        });
    }

    static GameObject Projectile<T>(string name) where T : Explosive
    {
        return Prefab(name, () =>
        {
            var go = new GameObject(name, typeof(Rigidbody), typeof(SphereCollider), typeof(T), typeof(AudioSource));
            go.GetComponent<SphereCollider>().radius = 0.1f;
            // Only the rocket is kinematic, so forces and gravity do not move it; the grenade's
            // rigidbody stays under physics.
            if (typeof(T) == typeof(Rocket)) go.GetComponent<Rigidbody>().isKinematic = true;
            return go;
        });
    }

    static GameObject Loot(string what)
    {
        return Prefab("loot_" + what, () =>
        {
            var go = new GameObject(what, typeof(SphereCollider), typeof(LootItem));
            // A trigger sphere of radius 1.2 m reports overlaps without blocking; money has no
            // weapon name, while every other loot names the weapon it gives.
            go.GetComponent<SphereCollider>().isTrigger = true;
            go.GetComponent<SphereCollider>().radius = 1.2f;
            if (what != "money") go.GetComponent<LootItem>().weaponName = what;
            return go;
        });
    }

    static GameObject Marker(string name)
    {
        // Cached under "marker_" plus the name, while the object is named e.g. "enemyMarker".
        return Prefab("marker_" + name, () => new GameObject(name + "Marker", typeof(EnemyNPCMapMarker)));
    }

    public static GameObject FlyMessage()
    {
        // The cast to Component selects the UI overload with no parent, making a root object for
        // the prefab.
        return Prefab("FlyMessage", () => UI((Component)null, "FlyMessage", typeof(FlyMessage)));
    }

    // ---------- panels ----------

    static GameObject DeadPanel()
    {
        return Prefab("DeadPanel", () =>
        {
            GameObject panel = UI((Component)null, "DeadPanel", typeof(DeadModelPanel));
            GameObject window = UI(panel, "DeadModalWindow", typeof(Animator));
            var dead = panel.GetComponent<DeadModelPanel>();
            // Each button is wired to a method of the panel's own DeadModelPanel and given a text
            // child named for what it shows.
            Text(Button(window, "RevHardButton", dead.RevHardButPress).gameObject, "HardMoneyText");
            Text(Button(window, "RevSoftButton", dead.RevSoftButPress).gameObject, "SoftMoneyText");
            Text(Button(window, "ContinueBut", dead.AddHealthAndGo).gameObject, "Text");
            Text(Button(window, "SurrenderButton", dead.Surrender).gameObject, "Text");
            return panel;
        });
    }

    static GameObject LevelCompletePanel()
    {
        return Prefab("LevelCompletePanel", () =>
        {
            GameObject panel = UI((Component)null, "LevelCompletePanel", typeof(LevelCompleteModalPanel));
            GameObject root = UI(panel, "RootPanel", typeof(Animator));
            var complete = panel.GetComponent<LevelCompleteModalPanel>();
            // Achievement rows are numbered 1 to 4, so each of the three arrays has four entries
            // in row order, with matching indices for one row.
            complete.Achieve = Enumerable.Range(1, 4).Select(i => Text(root, "Achieve" + i)).ToArray();
            complete.AchieveAmount = Enumerable.Range(1, 4).Select(i => Text(root, "AchieveAmount" + i)).ToArray();
            complete.AchieveIcons = Enumerable.Range(1, 4).Select(i => UI(root, "AchieveIcon" + i, typeof(Image)).GetComponent<Image>()).ToArray();
            // Only the double-reward button is kept in a field; continue and replay are reached
            // only through their listeners.
            complete.doubleButton = Button(root, "DoubleButton", complete.DoubleButton);
            Button(root, "ContinueButton", complete.ContinueButton);
            Button(root, "ReplayButton", complete.ReplayButton);
            return panel;
        });
    }

    static GameObject BossPanel()
    {
        return Prefab("BossInfoPanel", () =>
        {
            GameObject panel = UI((Component)null, "BossInfoPanel", typeof(BossInfoPanel));
            Text(panel, "title");
            UI(panel, "HealthBar", typeof(HealthChange));
            return panel;
        });
    }

    static GameObject ConnectionWindow()
    {
        return Prefab("InGameConnectionErrorWindow", () =>
        {
            GameObject window = UI((Component)null, "InGameConnectionErrorWindow", typeof(InGameConnectionErrorWindowScript));
            var script = window.GetComponent<InGameConnectionErrorWindowScript>();
            // Both buttons call the window's own script, which is the window's root component.
            Button(window, "Repeat", script.Repeat);
            Button(window, "Cancel", script.Cancel);
            return window;
        });
    }
}
