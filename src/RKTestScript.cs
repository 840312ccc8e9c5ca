/*
 * Debug tester driven by keys. F1 toggles pause, F2 sets test ammo, F3 and F4 call AllEnemiesDead,
 * and F5 calls CharacterDead. F6 and F9 post on-screen messages, and F9 also saves game data. Tab
 * and the arrow keys drive aim and camera rotation, Space logs colliders below, Escape quits and
 * Menu reloads the scene. Start destroys the component straight away. TesterAction wraps an action
 * to run later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class RKTesterScript : MonoBehaviour
{

    public float distance = 10f;
    public float SEARCHRADIUS = 10f;
    public int Iterations = 1;
    public bool IsSphere = true;
    Collider[] DebugColliders = new Collider[4];
    RaycastHit[] hits = new RaycastHit[4];
    public static bool stopFlag = false;
    void Start()
    {
        // Destroy takes effect at the end of the frame and removes the key handlers below with the
        // component.
        Destroy(this);
    }

    private void GiveAllWeapons()
    {
        // Waits 1 s of game time, so a frozen time scale holds it, then marks every weapon bought
        // and slotted and equips the gun.
        StartCoroutine(this.WaitTime(1f, () =>
        {
            CharacterMain m = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
            var weps = m.characterWeaponsSet.weaponResources;
            foreach (var wpr in weps)
            {
                // The silencer gets 20 spare rounds, every other weapon 120.
                if (wpr.inGameWeaponName == "silencer")
                {
                    wpr.isWeaponinSlot = true;
                    wpr.isBought = true;
                    wpr.allHavingrounds = 20;
                }
                else
                {
                    wpr.isWeaponinSlot = true;
                    wpr.isBought = true;
                    wpr.allHavingrounds = 120;
                }
            }
            m.cachedCharacterController.TakeWeapon("gun");
        }, TimeType.GameTime));
    }

    void Update()
    {
        // While the static stopFlag is set, an error is logged every frame.
        if (stopFlag) Debug.LogError("paused in tester", false);
        if (Input.GetKeyDown(KeyCode.F2))
        {
            // F2: the silencer gets 5 spare rounds; the gun drops to 0 spare and 2 in rounds.
            CharacterMain m = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
            var weps = m.characterWeaponsSet.weaponResources;
            foreach (var wpr in weps)
            {
                if (wpr.inGameWeaponName == "silencer")
                {
                    wpr.isWeaponinSlot = true;
                    wpr.isBought = true;
                    wpr.allHavingrounds = 5;
                }
                if (wpr.inGameWeaponName == "gun")
                {
                    wpr.allHavingrounds = 0;
                    wpr.rounds = 2;
                }

            }
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MainController.instance.ControllerValueChange(MainController.ControllerType.CameraRotation, new Vector2(-0.1f, 0));
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MainController.instance.ControllerValueChange(MainController.ControllerType.CameraRotation, new Vector2(+0.1f, 0));
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Toggles between 0 and 1 rather than Defaults.TimeScale.
            if (Time.timeScale == 0) Time.timeScale = 1;
            else Time.timeScale = 0;
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            MainInGameLogic.GetInstance().AllEnemiesDead();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Ray r = new Ray(transform.position, Vector3.down);
            // Casts distance units straight down, draws the ray in cyan for 7 s and logs each hit
            // collider; RaycastAll returns hits in no set order.
            RaycastHit[] rayHits = Physics.RaycastAll(r, distance);
            UnityEngine.Debug.DrawRay(r.origin, r.direction * distance, Color.cyan, 7f);
            foreach (RaycastHit hit in rayHits)
            {
                UnityEngine.Debug.Log(hit.collider.name);
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            Debug.Log("reloading scene", true);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            MainInGameLogic.GetInstance().AllEnemiesDead();
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            MainInGameLogic.GetInstance().CharacterDead();
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            OnScreenMessager.MessageToScreen("F6 pressed " + Time.time.ToString(), OnScreenMessager.MesswindowType.popup, 3f);
        }
        // F9 is checked twice in this method, so one press both saves the game data and shows the
        // current time for 1 s.
        if (Input.GetKeyDown(KeyCode.F9))
        {

            new Service.GameDataFileWork().SaveGameData(MainProcessLogic.instance.postBox.gameData);
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            MainController.instance.ControllerValueChange(MainController.ControllerType.Aim);
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            OnScreenMessager.MessageToScreen(Time.time.ToString(), OnScreenMessager.MesswindowType.fromhud, 1f);
        }
    }
    void DebugRotateVect()
    {

    }

    void SetAchievement()
    {
        var gd = MainProcessLogic.instance.postBox.gameData;
        // Existing achievements are cleared before the three targets and the completion bonus are
        // set.
        gd.ClearAchievements();

        gd.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.DoKills, 4, "Убей врагов", 100, 10);
        gd.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.KillFromHide, 1, "Убей из укрытия", 200, 10);
        gd.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.KillWithGun, 1, "Убей пистолетом", 400, 10);
        gd.bonusLevelComplete = 1500;


    }
    void TurnMap(bool state)
    {

        // Finds the object named Main and toggles its MapPanels child; GameObject.Find only
        // returns active objects.
        var map = GameObject.Find("Main").transform.SearchHierarchyForChild("MapPanels", true).gameObject;
        map.SetActive(state);
    }

    void TestPhysx()
    {
        Ray r = new Ray(transform.position, Vector3.down);
        // Runs Iterations queries with buffers of four, so any extra hits are dropped, and the
        // results are discarded; the raycast has no distance limit.
        for (int i = 0; i < Iterations; i++)
        {
            if (IsSphere)
            {
                Physics.OverlapSphereNonAlloc(transform.position, SEARCHRADIUS, DebugColliders);
            }
            else
            {
                Physics.RaycastNonAlloc(r, hits);
            }
        }
    }


    public void CheckAction(EventTrigger.ActivationData _data)
    {
        Debug.Log(_data.adObject.name, false);
    }


    void CheckData()
    {

    }
}

/// <summary>
/// Holds an action and runs it when Run is called.
/// </summary>
class TesterAction
{
    System.Action delayedAction;
    public TesterAction(System.Action action)
    {
        delayedAction = action;
    }


    public void Run()
    {
        // Each call invokes the stored action again.
        delayedAction();
    }
}
