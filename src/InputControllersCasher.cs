/*
 * A lazily created singleton caches controls under the requested name. A cached control is reused
 * while its Unity object still lives; otherwise the in-game canvas is searched again, inactive
 * children included, and the first match is stored. Outside a level both lookups give null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the on-screen controls of the level's canvas by name (case ignored) or by type, and keeps
/// them until they are gone.
/// </summary>
public class InputControllersCasher
{
    static InputControllersCasher cacher;
    readonly Dictionary<string, Controller> controllers = new Dictionary<string, Controller>(StringComparer.OrdinalIgnoreCase);

    public static InputControllersCasher instance
    {
        get { return cacher ?? (cacher = new InputControllersCasher()); }
    }

    public Controller GetControllerByName(string controlName)
    {
        Controller found;
        // A destroyed control compares equal to null, so an entry left over from an earlier level
        // forces a fresh search.
        if (controllers.TryGetValue(controlName, out found) && found != null)
            return found;
        Transform canvas = MainProcessLogic.GetMainInGameCanvas();
        if (canvas == null)
            return null;
        foreach (Controller controller in canvas.GetComponentsInChildren<Controller>(true))
        {
            if (string.Equals(controller.name, controlName, StringComparison.OrdinalIgnoreCase))
            {
                controllers[controlName] = controller;
                return controller;
            }
        }
        return null;
    }

    public Controller GetControllerByType(MainController.ControllerType controllerType)
    {
        string controlName;
        // A type with no name in Defaults gives null.
        return Defaults.ControllerTypeToString.TryGetValue(controllerType, out controlName) ? GetControllerByName(controlName) : null;
    }
}
