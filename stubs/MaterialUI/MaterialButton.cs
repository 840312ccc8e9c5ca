// Stand-in for MaterialUI.MaterialButton (the MaterialUI package is not here): keeps whether the
// button can be used and passes that on to the Button on the same GameObject, which is what a tap reaches.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialButton : UIBehaviour
    {
        bool interactableValue = true;

        public bool interactable
        {
            get { return interactableValue; }
            set
            {
                interactableValue = value;
                Button button = GetComponent<Button>();
                if (button != null) button.interactable = value;
            }
        }
    }
}
