/// <summary>
/// Trigger categories, including projectiles of either side, and the interface through which
/// objects report theirs.
/// </summary>
public enum ObjectTriggerType
{
    none,
    MainHero,
    Friendly,
    Neutral,
    Foe,
    FriendlyProjectile,
    EnemyProjectile
}
public interface I_GetObjectTriggerType
{
    ObjectTriggerType GetTriggerType();
}
