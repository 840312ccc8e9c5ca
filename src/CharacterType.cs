/// <summary>
/// Player and avatar are aliases of MainHero, so all three are 0. NPC is 1.
/// </summary>
public enum CharacterType
{
    MainHero,
    Player = MainHero,
    avatar = MainHero,
    NPC
}
