/// <summary>
/// Cover orientation: none (0), vertical on the left or right, or horizontal.
/// </summary>
public enum HidingPlaceType
{
    none,
    VerticalLeft,
    VerticalRight,
    Horizontal
}
