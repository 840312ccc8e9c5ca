/*
 * Marks a component that holds an OptionDataList, read and replaced through one property.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MaterialUI
{
    public interface IOptionDataListContainer
    {
        OptionDataList optionDataList { get; set; }
    }
}
