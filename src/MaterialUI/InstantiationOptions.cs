/*
 * Options for creating MaterialUI controls. The values run from 0 to 13 in order, so they are
 * single choices rather than bit flags; Raised (3) equals Label | Icon.
 */
namespace MaterialUI
{
    public enum InstantiationOptions
    {
        None = 0,
        Label = 1,
        Icon = 2,
        Raised = 3,
        Mini = 4,
        HasContent = 5,
        HasDropdown = 6,
        HasInputField = 7,
        Discrete = 8,
        Light = 9,
        Vertical = 10,
        Fitted = 11,
        HasLayoutHorizontal = 12,
        HasLayoutVertical = 13
    }
}
