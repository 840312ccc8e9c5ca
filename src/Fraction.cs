/// <summary>
/// Player is an alias of Friendly, so both are 0. Foe is 1, Neutral 2, All 3 and none 4.
/// </summary>
public enum Fraction
{
    Friendly,
    Player = Friendly,
    Foe,
    Neutral,
    All,
    none
}
