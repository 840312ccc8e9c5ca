// Stand-in for MaterialUI.MaterialInputField (the MaterialUI package is not here): the input field a
// text validator (ITextValidator.Init) is given; the game uses no member of it.
using UnityEngine.EventSystems;

namespace MaterialUI
{
    public class MaterialInputField : UIBehaviour
    {
    }
}
