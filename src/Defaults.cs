/*
 * Holds game-wide constants and shared tables: the scene load source, resource paths, canvas and
 * object names, level scene names, bundle addresses, the UI controller name map and revive prices.
 * Levels are looked up in two steps. ScenesNumberByOrder turns a play-order position into a scene
 * index, and scenesNamesFromIndex turns that index into a scene name. MinMax is a small
 * serializable pair that always stores its two values in ascending order.
 */
using Service;
using System;
using UnityEngine;
using System.Collections.Generic;


public static class Defaults
{

    public const SceneLoader.SceneLoadSource sceneLoadSource = SceneLoader.SceneLoadSource.Bundle;
        
    public const float invulnerabilityTime = 6f;
        
    /// <summary>
    /// A shared no-op delegate, so code can assign or invoke a non-null Action when no callback is
    /// needed.
    /// </summary>
    public static readonly Action emptyDelegate = () => { };

    #region Achievements

    public const bool isSplittedVersion = false;
    #endregion

    #region Purchases
    #region PublicPart
    public const string PublicGPKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    
    #endregion
    #endregion
    #region HandPos
    public const string handBone = "mixamorig:RightHand";
    #endregion
    #region PERSONS MODELS PREFAB PATH

    public const string persPrefabsResourcePath = "Prefabs/Character";


    #endregion
    #region SOUND

    public const string audioWeaponsRootResourcePath = "Audio/Weapons";
    #endregion
    public const string miscPrefabsPath = "Prefabs/misc";

    #region InGame Canvas
    public const string InGameCanvasName = "InGameCanvas";
    public const string CanvasAimInfo = "AimInfo";
    public const string CanvasHUDFlyingInfo = "FromHUDMessage";
    #endregion
    #region GAME OBJECTS NAMES
    public const string MainObjectName = "Main";
    public const string InGameCanvasContollsName = "InGameCanvas/Controlls";
    #endregion

    #region TIME

    public const float TimeScale = 1f;
    public const float CompanionUnconsciousDelay = 15f;

    


    #endregion
	#region LEVELS
    #region Levels settings

    public const string mainMenuName = "MainMenu";
    public const string loadingSceneName = "loadingscene";
    public const string entryPointSceneName = "EntryPoint";

    #endregion
    
    #endregion

    #region BUNDLES

    /// <summary>
    /// Bundle root URL.
    /// </summary>
    public static string bundleUrlRoot = "http://bundles.example/game/";
    public const string VersionNumberURL = "http://bundles.example/game/version";


    #endregion
    /// <summary>
    /// The keys are scene indexes and must cover every value in ScenesNumberByOrder. A key that is
    /// not present throws KeyNotFoundException. For example, index 2 gives "Getto_1lvl_new".
    /// </summary>
    public static Dictionary<int, string> scenesNamesFromIndex = new Dictionary<int, string>()
    {
        {2, "Getto_1lvl_new"},
        {3, "2st_new"},
        {4, "3_st_new"},
        {5, "4_st_new"},
        {6, "5_st_new"},
        {7, "6_st_new"},
        {8, "7_st_new"},
        {9, "8_st_new"},
    };

    /// <summary>
    /// Play order to scene index. Position 0 is 2, which MiscMethodes.IsFirstScene and
    /// AchievementServiceWrapper use to reach the first level's name. A position outside 0 to 7
    /// throws.
    /// </summary>
    public static int[] ScenesNumberByOrder = new int[] {
        2,3,4,5,6,7,8,9
    };

    #region UI 
    /// <summary>
    /// Maps each controller type to the name of its child object under the in-game canvas. These
    /// are the same names that InGameControls.TurnGameControlls searches for.
    /// </summary>
    public static readonly Dictionary<MainController.ControllerType, string> ControllerTypeToString = new Dictionary<MainController.ControllerType, string>(){
        {MainController.ControllerType.CameraRotation,"AreaControl"},
        {MainController.ControllerType.JoysticPosition,"JoystickArea"},
        {MainController.ControllerType.ShootWeapon,"FireControl"},
        {MainController.ControllerType.ChangeWeapon,"ChangeWeapon"},
        {MainController.ControllerType.ReloadWeapon,"Reload"},
        {MainController.ControllerType.Aim,"Aim"},
        {MainController.ControllerType.Hide,"Hide"},
        {MainController.ControllerType.ThrowGrenade,"Throw"}
    };
    #endregion
    #region Anims
    public const float TALL_COVER_THRESHOLD = 1.1f;
    #endregion
    #region Points
    public const Int32 XP_FOR__FINISH_LEVEL = 15;
    #endregion
    #region Sources

    /// <summary>
    /// These prices are mutable statics, not constants, so they can be changed at runtime.
    /// </summary>
    public static class Prices
    {
        #region Revive

        public static int priceInSoftForRevive = 2500;
        public static int priceInHardForRevive = 2;
        #endregion
    }
    #endregion

}

[Serializable]
    public struct MinMax
    {
        public float min;
        public float max;

        /// <summary>
        /// Swaps the arguments when needed so that min is never greater than max. For example,
        /// MinMax(5, 2) gives min 2 and max 5. Equal values take the else branch, which still
        /// stores them correctly.
        /// </summary>
        public MinMax(float _min, float _max)
        {
            if (_min < _max)
            {
                min = _min;
                max = _max;
            }
            else
            {
                max = _min;
                min = _max;
            }
        }
    }
