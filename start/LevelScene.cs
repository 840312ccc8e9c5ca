// The level scenes (the same layout for the eight levels; the first three are in the build, levels
// 4 to 8 come from asset bundles) and the loading scene. A level holds the Main object with the
// MainController and the in-game canvas (controls, HUD, settings, pause menu, map, messages), the
// level's logic with its ResourceManager, the hero's camera and start point, the floor, covers,
// foes and a companion.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ThirdPersonCover;
using static Build;

public static class LevelScene
{
    /// <summary>The scenes in build order after the menu, then the bundle-only levels.</summary>
    public static void Register()
    {
        for (int i = 0; i < Defaults.ScenesNumberByOrder.Length; i++)
        {
            // ScenesNumberByOrder maps a level's position to a scene index, and
            // scenesNamesFromIndex maps that index to the name.
            string name = Defaults.scenesNamesFromIndex[Defaults.ScenesNumberByOrder[i]];
            // The level number is copied into a variable declared inside the loop body, so each
            // lambda gets its own value; capturing the shared i would give every lambda the final
            // count.
            int level = i + 1;
            // Only levels 1 to 3 are registered here, with the build flag, so they follow the menu
            // in build order before the loading and preload scenes.
            if (level <= 3) SceneRegistry.Register(name, () => Build(level), true);
        }
        SceneRegistry.Register(Defaults.loadingSceneName, BuildLoadingScene, true);
        // The preload scene keeps its place in the build order but builds nothing.
        SceneRegistry.Register("preloadScene", () => { }, true);
        // Starting at 3 continues from level 4; these are registered without the build flag. With
        // eight levels this registers levels 4 to 8.
        for (int i = 3; i < Defaults.ScenesNumberByOrder.Length; i++)
        {
            string name = Defaults.scenesNamesFromIndex[Defaults.ScenesNumberByOrder[i]];
            int level = i + 1;
            SceneRegistry.Register(name, () => Build(level), false);
        }
    }

    public static void Build(int level)
    {
        // An EventSystem is needed for the canvas's buttons and controls to receive input.
        new GameObject("EventSystem", typeof(EventSystem));
        GameObject main = new GameObject(Defaults.MainObjectName, typeof(MainController));
        GameObject canvas = BuildCanvas(main);

        GameObject logic = new GameObject("InGameLogic", typeof(MainInGameLogic), typeof(EventManager), typeof(ResourceManager));
        // The manager is filled as soon as it exists, so the tree is complete before Filler.Fill
        // runs at the end.
        LevelPrefabs.FillResources(logic.GetComponent<ResourceManager>());

        GameObject camera = new GameObject("PlayerCamera", typeof(Camera), typeof(ThirdPersonCamera), typeof(MainCameraLogic), typeof(CameraFoVService));
        // The MainCamera tag is what Unity's Camera.main looks up.
        camera.tag = "MainCamera";

        GameObject start = new GameObject("HeroStartPoint", typeof(HeroStartPoint));
        Go(start, "Label");

        GameObject floor = new GameObject("Floor", typeof(BoxCollider), typeof(ColliderImpact));
        floor.GetComponent<ColliderImpact>().impactType = Impacts.ImpactType.Dirt;
        // A box 1 m thick centred at y -0.5 puts its top face at y 0, where the characters' feet
        // and the covers' bottoms are placed.
        floor.GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        floor.layer = LayerMask.NameToLayer("floor");

        Cover(new Vector3(0f, 0f, 8f), HidingPlaceType.Horizontal);
        Cover(new Vector3(-6f, 0f, 14f), HidingPlaceType.VerticalLeft);
        Cover(new Vector3(6f, 0f, 22f), HidingPlaceType.Horizontal);
        Cover(new Vector3(-8f, 0f, 19f), HidingPlaceType.Horizontal, 180f);

        // One more foe than the level number. Level 1 gives 2 foes at x -4 and 0; level 3 gives 4
        // at x -4, 0, 4 and 8, with z alternating 24 and 26. Yaw 180 turns them to face -z, toward
        // the start.
        int foes = level + 1;
        for (int i = 0; i < foes; i++)
            Place(LevelPrefabs.Enemy(), "Foe" + (i + 1), new Vector3(-4f + 4f * i, 0f, 24f + 2f * (i % 2)), 180f);
        // On the last level only, a boss stands behind the ordinary foes; the component is added
        // to this instance, not to the cached prefab.
        if (level == Defaults.ScenesNumberByOrder.Length)
            Place(LevelPrefabs.Enemy(), "Boss", new Vector3(0f, 0f, 30f), 180f).AddComponent<BossComponent>();
        Place(LevelPrefabs.Companion(), "Companion", new Vector3(2f, 0f, -2f), 0f);

        GameObject trigger = new GameObject("EventTrigger", typeof(BoxCollider), typeof(EventTrigger));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        // Layer 2 is Ignore Raycast, as for the covers' zones.
        trigger.layer = 2;
        trigger.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 1f);
        trigger.transform.position = new Vector3(0f, 1f, 4f);
        // The trigger sits 4 m ahead of the origin, before the first cover at z 8, and reacts only
        // to the main hero.
        trigger.GetComponent<EventTrigger>().targetTriggerType = ObjectTriggerType.MainHero;
        new GameObject("Tester", typeof(RKTesterScript), typeof(ObjectMessagesVisualizer));

        // Filling runs last, once every object of the scene exists; the comics are built only for
        // level 1, after the level itself.
        Filler.Fill(main, logic, camera, start);
        if (level == 1) BuildComics();
    }

    static GameObject Place(GameObject prefab, string name, Vector3 position, float yaw)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, Quaternion.Euler(0f, yaw, 0f));
        // Renaming drops the "(Clone)" suffix Unity adds on instantiation, so foes are named Foe1,
        // Foe2 and so on.
        go.name = name;
        return go;
    }

    /// <summary>
    /// A cover: one object with the Cover and the hide zone (a trigger on the hiding side, with its
    /// anchors), scaled to the wall's size, and its solid wall as a child. Yaw 0 hides from the
    /// foes' side, 180 from the hero's.
    /// </summary>
    static void Cover(Vector3 position, HidingPlaceType type, float yaw = 0f)
    {
        // A horizontal cover is 1 m high and both vertical kinds are 2 m; the centre is raised by
        // half the height so the bottom rests on the floor.
        float height = type == HidingPlaceType.Horizontal ? 1f : 2f;
        GameObject cover = new GameObject("Cover", typeof(Cover), typeof(BoxCollider), typeof(HideZone));
        cover.transform.position = position + Vector3.up * height / 2f;
        cover.transform.localScale = new Vector3(2f, height, 0.5f);
        cover.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        // With yaw 0, forward is +z, toward the foes, and the zone lies on the -z side; the same
        // direction is given to the Cover and the HideZone.
        cover.GetComponent<Cover>().thisHZdirection = cover.transform.forward;
        // The zone, 2 deep and a metre wider than the wall on each side, on the floor behind it,
        // in the scaled object's units.
        var zone = cover.GetComponent<BoxCollider>();
        zone.isTrigger = true;
        // The y centre and height cancel the scale: for height 1 the centre is 0.5 local (0.5 m),
        // and for height 2 it is 0, so in both cases the zone spans 0 to 2 m above the floor. Z
        // -2.5 times scale 0.5 is 1.25 m behind the centre.
        zone.center = new Vector3(0f, (1f - height / 2f) / height, -2.5f);
        zone.size = new Vector3(2f, 2f / height, 4f);
        // Trigger zones are on the Ignore Raycast layer, so sight and fire rays pass through them.
        cover.layer = 2;
        var hide = cover.GetComponent<HideZone>();
        hide.zoneIs = type;
        hide.allowedFraction = Fraction.All;
        hide.thisHZdirection = cover.transform.forward;
        // In scaled units y -0.5 is the floor for any height, and z -2 is 1 m behind the wall; the
        // shoot anchor is 0.4 × 2 = 0.8 m to the side of it.
        Go(cover, "Anchor").transform.localPosition = new Vector3(0f, -0.5f, -2f);
        Go(cover, "ShootAnchor").transform.localPosition = new Vector3(0.4f, -0.5f, -2f);
        // The wall is a child, so it takes the cover's scale; its own collider is solid while the
        // parent's box is the trigger zone.
        GameObject wall = Go(cover, "Wall", typeof(BoxCollider), typeof(ColliderImpact));
        wall.GetComponent<ColliderImpact>().impactType = Impacts.ImpactType.Wood;
    }

    static GameObject BuildCanvas(GameObject main)
    {
        GameObject canvas = UI(main, Defaults.InGameCanvasName, typeof(Canvas), typeof(CanvasScaler), typeof(InGameMenuElementsLogic), typeof(AudioSource));
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        // An overlay canvas covers the screen, so its points are screen points.
        var screen = (RectTransform)canvas.transform;
        screen.sizeDelta = new Vector2(Screen.width, Screen.height);
        screen.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        var menu = canvas.GetComponent<InGameMenuElementsLogic>();

        GameObject controls = UI(canvas, "Controlls");
        UI(controls, "AreaControl", typeof(Image), typeof(CameraRotateController));
        GameObject joystick = UI(controls, "JoystickArea", typeof(Image), typeof(JoysticController));
        UI(UI(joystick, "JoysticBody", typeof(Image)), "JoysticButton", typeof(Image));
        UI(controls, "FireControl", typeof(Image), typeof(ActionController));
        UI(controls, "Aim", typeof(Image), typeof(AimController));
        GameObject reload = UI(controls, "Reload", typeof(Image), typeof(ReloadController));
        UI(reload, "WeaponIcon", typeof(Image));
        Text(reload, "Text");
        UI(controls, "ChangeWeapon", typeof(Image), typeof(ChangeWpnController));
        UI(controls, "Hide", typeof(Image), typeof(HideController));
        Text(UI(controls, "Throw", typeof(Image), typeof(ThrowController)), "Text");

        GameObject hud = UI(canvas, "HUD");
        UI(hud, "HealthBar", typeof(HealthChange));
        // The container is created here holding only the money text from the HUD.
        menu.componentContainer = new InGameMenuElementsLogic.ComponentContainer { moneyComponent = Text(hud, "Money") };
        UI(canvas, Defaults.CanvasAimInfo, typeof(Image));
        UI(canvas, Defaults.CanvasHUDFlyingInfo, typeof(FlyHUDMessageDispatcher)).GetComponent<FlyHUDMessageDispatcher>().FlyMessagePrefab = LevelPrefabs.FlyMessage();
        UI(canvas, "DamageHUD", typeof(bl_IndicatorManager), typeof(bl_HudDamageManager));

        // Settings start hidden; the pause menu later gets the same object as its settings screen.
        GameObject settings = Inactive(UI(canvas, "SettingsScrollView", typeof(Animator), typeof(InGameSettings)));
        var inGameSettings = settings.GetComponent<InGameSettings>();
        Slider(settings, "MusicToggleSlider", 0, 1, true).onValueChanged.AddListener(inGameSettings.OnMusicTogle);
        Slider(settings, "SoundToggle", 0, 1, true).onValueChanged.AddListener(inGameSettings.OnSoundToggle);
        Slider(settings, "VolumeSlider", 0, 1, false).onValueChanged.AddListener(inGameSettings.OnVolumeChange);
        // Difficulty is the only slider with a 0 to 2 range; the other flagged sliders are on/off
        // toggles over 0 to 1.
        Slider(settings, "DifficultySlider", 0, 2, true).onValueChanged.AddListener(inGameSettings.OnDifficultyChange);
        Slider(settings, "SensivitySlider", 0, 1, false).onValueChanged.AddListener(inGameSettings.OnSensivityChange);
        Button(settings, "Close", menu.SettingsHide);

        GameObject pause = UI(canvas, "GameMenu", typeof(GameMenuView));
        var gameMenu = pause.GetComponent<GameMenuView>();
        gameMenu.pauseButton = Button(pause, "PauseButton", gameMenu.menuButtonPressed);
        gameMenu.backButton = Button(pause, "BackButton", gameMenu.backButtonPressed);
        // The menu screen starts inactive; its buttons mix GameMenuView handlers with the canvas's
        // InGameMenuElementsLogic ones.
        gameMenu.gameMenuScreen = Inactive(UI(pause, "GameMenuScreen"));
        gameMenu.settingsButton = Button(gameMenu.gameMenuScreen, "SettingsButton", menu.OnSettingsPressed);
        gameMenu.mainMenuButton = Button(gameMenu.gameMenuScreen, "MainMenuButton", gameMenu.toMainMenuPressed);
        Button(gameMenu.gameMenuScreen, "MapButton", menu.OnToMapMenuButton);
        Button(gameMenu.gameMenuScreen, "ReplayButton", menu.OnReplayPressed);
        Button(gameMenu.gameMenuScreen, "ResumeButton", gameMenu.backToGame);
        gameMenu.settingsScreen = settings;
        // The menu gets the controls group as its game screen and the settings view as its
        // settings screen.
        gameMenu.gameScreen = controls;

        GameObject map = UI(canvas, "Map", typeof(IngameMap));
        // The lambda looks up IngameMap at click time, on the same map object.
        Button(map, "SmallMap", () => map.GetComponent<IngameMap>().ShowBigMap(true));
        GameObject bigMap = Inactive(UI(map, "BigMap"));
        map.GetComponent<IngameMap>().bigMap = bigMap;
        map.GetComponent<IngameMap>().mapCamera = Go(map, "MapCamera", typeof(Camera)).transform;
        Go(bigMap, "BigMapCamera", typeof(Camera), typeof(GestureRecognizer)).GetComponent<Camera>().orthographic = true;
        RectTransform plane = (RectTransform)UI(bigMap, "MapPlane", typeof(Image)).transform;
        plane.sizeDelta = new Vector2(4000f, 4000f);
        // The restart button is given no listener; its behaviour comes from the RestartController
        // added to it.
        Button(canvas, "RestartButton", null).gameObject.AddComponent<RestartController>();
        // Two message kinds: popups write into a text, while info messages use a text object that
        // starts inactive.
        UI(canvas, "Messages", typeof(OnScreenMessager)).GetComponent<OnScreenMessager>().mboxItems = new[]
        {
            new OnScreenMessager.MessageBoxItem { mwindowType = OnScreenMessager.MesswindowType.popup, txtComp = Text(canvas, "PopupText"), TextColor = Color.white },
            new OnScreenMessager.MessageBoxItem { mwindowType = OnScreenMessager.MesswindowType.info, infoBox = Inactive(Text(canvas, "InfoBox").gameObject), TextColor = Color.white },
        };
        Window<InGameGUIModalWindow>(canvas, "ModalWindow", "Yes", "No", "Cancel");
        return canvas;
    }

    /// <summary>The loading scene: loads postBox.sceneToLoad with a progress bar and the connection window.</summary>
    static void BuildLoadingScene()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        GameObject canvas = UI((Component)null, "LoadingCanvas", typeof(Canvas), typeof(LoadingScreenScene), typeof(LoadingScene));
        var loading = canvas.GetComponent<LoadingScene>();
        loading.connectionErrorWindow = Window<InAppConnectionFailedWindow>(canvas, "ConnectionWindow", "OK");
        // The progress bar starts hidden, and the same slider is given to both loading components.
        loading.progressBar = Inactive(Slider(canvas, "ProgressBar", 0, 1, false).gameObject).GetComponent<Slider>();
        canvas.GetComponent<LoadingScreenScene>().progressBar = loading.progressBar;
        Filler.Fill(canvas);
    }

    /// <summary>The intro comics over the first level: three pages of two lines, prev/next, skip, and the end on the last page.</summary>
    static void BuildComics()
    {
        // The controller sits above the canvas, so its skip/end report still runs once the canvas is closed.
        GameObject root = UI((Component)null, "Comics", typeof(ComicsTest), typeof(PageAnimationController));
        var comics = root.GetComponent<ComicsTest>();
        var controller = root.GetComponent<PageAnimationController>();
        GameObject canvas = UI(root, "ComicsCanvas", typeof(Canvas));
        comics.comicsCanvas = canvas.GetComponent<Canvas>();
        var screen = (RectTransform)canvas.transform;
        screen.sizeDelta = new Vector2(Screen.width, Screen.height);
        screen.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        // SnapScroll returns the pages' content; the HorizontalScrollSnap sits on its parent.
        GameObject content = SnapScroll(canvas);
        var snap = content.transform.parent.GetComponent<HorizontalScrollSnap>();

        Text dialog = Text(canvas, "DialogLabel");
        // Skip and the last page's End button share this action: the skip coroutine on the
        // controller, then the finished report.
        UnityEngine.Events.UnityAction close = () => { controller.StartCoroutine(controller.comicsSkipped()); comics.comicsFinished(); };
        const int pageCount = 3, lines = 2;
        controller.backgrounds = new Animator[pageCount];
        controller.foregrounds = new Animator[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            GameObject page = UI(content, "Page" + (i + 1), typeof(Image), typeof(Button), typeof(ComicsPage));
            var comicsPage = page.GetComponent<ComicsPage>();
            page.GetComponent<Button>().onClick.AddListener(comicsPage.pageClicked);
            controller.backgrounds[i] = UI(page, "Background", typeof(Animator)).GetComponent<Animator>();
            controller.foregrounds[i] = UI(page, "Foreground", typeof(Animator)).GetComponent<Animator>();
            comicsPage.keys = new string[lines];
            // Text keys run page by page, e.g. page 2 gets "comics_2_1" and "comics_2_2"; every
            // page shares the one dialog label.
            for (int l = 0; l < lines; l++) comicsPage.keys[l] = "comics_" + (i + 1) + "_" + (l + 1);
            comicsPage.dialogLabel = dialog;
            GameObject picture = UI(page, "Picture", typeof(Image));
            // Only the last page, index 2, animates an End button along with its picture.
            comicsPage.animatedLayers = i < pageCount - 1 ? new[] { picture } : new[] { picture, Button(page, "End", close).gameObject };
        }
        // The same prev and next buttons are given to both the page controller and the scroll
        // snap.
        controller.prevButton = snap.PrevButton = Button(canvas, "Prev", controller.prevButtonClicked).gameObject;
        controller.nextButton = snap.NextButton = Button(canvas, "Next", controller.nextButtonClicked).gameObject;
        Button(canvas, "Skip", close);
        Filler.Fill(root);
    }
}
