using UnityEngine;
using UnityEngine.UI;

namespace Service
{
    public class InGameControls
    {
        /// <summary>
        /// Shows or hides each named control and the HUD under the in-game canvas. These names must
        /// stay in step with the values in Defaults.ControllerTypeToString.
        /// </summary>
        public void TurnGameControlls(bool flag)
        {
            string[] names = new string[] { "AreaControl", "JoystickArea", "FireControl", "Aim", "Reload", "ChangeWeapon", "Hide", "Throw" };
            Transform ttt = MainProcessLogic.GetMainInGameCanvas();

            if (ttt == null)
            {
                Debug.LogError("No root canvas named: " + Defaults.InGameCanvasContollsName, false);
                return;
            }
            foreach (var t in names)
            {
                Transform temp = ttt.SearchHierarchyForChild(t, true);
                temp.gameObject.SetActive(flag);
            }
            Transform canvasAim = MainProcessLogic.GetMainInGameCanvas().SearchHierarchyForChild("HUD", true);

            if (canvasAim == null)
            {
                Debug.LogError("No root canvas here ", false);
                return;
            }
            canvasAim.gameObject.SetActive(flag);

        }
        public void TurnOffAllNonPlayablePanels()
        {
        }
    }
}
