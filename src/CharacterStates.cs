/// <summary>
/// Idle and Alive are aliases of Active, so all three equal 0. Inactive is 1 and Dead is 2.
/// </summary>
public enum CharacterStates
{
    Active,
    Idle = Active,
    Alive = Active,
    Inactive,
    Dead
}
