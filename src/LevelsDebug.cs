/// <summary>
/// Debug switch: when on, every region of the map can be selected.
/// </summary>
public static class LevelsDebug
{
    public static bool enabled = false;
}
