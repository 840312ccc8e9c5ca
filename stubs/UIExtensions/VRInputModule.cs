// Stand-in for UnityEngine.UI.Extensions.VRInputModule (the UI Extensions package is not here): the
// VR cursor's input: a submit is a click on the target's IPointerClickHandler components, and
// enter/exit record which object the cursor is over.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public static class VRInputModule
    {
        public static Vector3 cursorPosition;
        static GameObject hovered;

        public static void PointerSubmit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return;
            var data = new PointerEventData(EventSystem.current) { position = cursorPosition, pressPosition = cursorPosition, pointerPress = target };
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                handler.OnPointerClick(data);
            }
        }

        public static void PointerEnter(GameObject target)
        {
            hovered = target;
        }

        public static void PointerExit(GameObject target)
        {
            if (hovered == target) hovered = null;
        }
    }
}
