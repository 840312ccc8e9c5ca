// Stand-in for MaterialUI.RippleData (the MaterialUI package is not here): the ripple settings that
// IRippleCreator hands out; nothing is drawn, so it holds nothing.
using System;

namespace MaterialUI
{
    [Serializable]
    public class RippleData
    {
    }
}
