// Stand-in for MaterialUI.OptionDataList (the MaterialUI package is not here): the option list that
// IOptionDataListContainer exposes; nothing in the game reads options from it, so it holds none.
using System;

namespace MaterialUI
{
    [Serializable]
    public class OptionDataList
    {
    }
}
