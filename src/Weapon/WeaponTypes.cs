namespace Weapon
{
    /// <summary>
    /// The kind of a weapon, as its abilities give it: the market's categories.
    /// </summary>
    public enum WeaponSpecType
    {
        Secondary,
        Main,
        Special
    }

    /// <summary>
    /// In-game weapon names; their lower-case names are the ammo keys of a WeaponResourceSet.
    /// </summary>
    public enum weaponnames
    {
        none,
        gun,
        silencer,
        tes9,
        uzi,
        m16,
        ak47,
        rifle,
        shotGun,
        throwweapon,
        rocketlauncher
    }

    /// <summary>
    /// The weapon a character may start with; none keeps the default choice.
    /// </summary>
    public enum allowedStartWeaponNames
    {
        none,
        gun,
        silencer,
        tes9,
        uzi,
        m16,
        ak47,
        rifle,
        shotGun,
        throwweapon,
        rocketlauncher
    }

    /// <summary>
    /// A held weapon is Normal, or Replacing while it is being swapped in the hand.
    /// </summary>
    public enum State
    {
        Normal,
        Replacing
    }
}
