/*
 * Shows or hides the in-game control widgets and the HUD. It finds each one by name under the main
 * in-game canvas and sets its active state, stopping with a logged error if the canvas or the HUD
 * is not found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Service
{
    public class InGameControls
    {
        public void TurnGameControlls(bool flag)
        {
            // These names match the values in Defaults.ControllerTypeToString.
            string[] names = new string[] { "AreaControl", "JoystickArea", "FireControl", "Aim", "Reload", "ChangeWeapon", "Hide", "Throw" };
            Transform canvas = MainProcessLogic.GetMainInGameCanvas();

            if (canvas == null)
            {
                Debug.LogError("No root canvas named: " + Defaults.InGameCanvasContollsName, false);
                return;
            }
            foreach (var controlName in names)
            {
                // The search result is used directly, so every listed control must exist under the
                // canvas.
                Transform control = canvas.SearchHierarchyForChild(controlName, true);
                control.gameObject.SetActive(flag);
            }
            // The HUD is toggled only after all the controls, using a fresh lookup of the canvas.
            Transform hud = MainProcessLogic.GetMainInGameCanvas().SearchHierarchyForChild("HUD", true);

            if (hud == null)
            {
                Debug.LogError("No root canvas here ", false);
                return;
            }
            hud.gameObject.SetActive(flag);

        }
        public void TurnOffAllNonPlayablePanels()
        {
        }
    }
}
