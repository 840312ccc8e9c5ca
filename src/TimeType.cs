/// <summary>
/// Chooses between game time and real time.
/// </summary>
public enum TimeType
{
    GameTime,
    RealTime
}
