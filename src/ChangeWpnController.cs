/*
 * On-screen button that asks MainController to cycle the player's weapon; the base Controller
 * calls PointerAction on press while the button is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EntityId = System.String;

public class ChangeWpnController : Controller
{

    private const string RESOURCEROOTNAME = "gui/controls/weaponchange";

    
    protected override void Start()
    {
        DebugLoadImage(RESOURCEROOTNAME);
        base.Start();

    }
    protected override void Update()
    {
        base.Update();


    }

    protected override void PointerAction(PointerEventData data)
    {
        MainController.instance.ControllerValueChange(MainController.ControllerType.ChangeWeapon, null);
    }

}
