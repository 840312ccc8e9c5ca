using System;
using System.Linq;

/// <summary>
/// Translates between the menu's names (GameData's weapon keys and level keys) and the level's.
/// </summary>
public static class DataTransferGateway
{
    public enum TransferDirection
    {
        MenuToGame,
        GameToMenu
    }

    static readonly string[] menuWeaponNames = { "pistol", "silencer", "tes9", "uzi", "m16", "ak47", "rifle", "shotgun", "grenade", "rocket" };
    static readonly string[] gameWeaponNames = { "gun", "silencer", "tes9", "uzi", "m16", "ak47", "rifle", "shotGun", "throwweapon", "rocketlauncher" };

    /// <summary>
    /// The weapon's name on the other side, case ignored; an unknown name is returned as it is.
    /// </summary>
    public static string WeaponNameTransfer(string weaponName, TransferDirection direction)
    {
        string[] from = direction == TransferDirection.MenuToGame ? menuWeaponNames : gameWeaponNames;
        string[] to = direction == TransferDirection.MenuToGame ? gameWeaponNames : menuWeaponNames;
        int index = Array.FindIndex(from, name => string.Equals(name, weaponName, StringComparison.OrdinalIgnoreCase));
        return index < 0 ? weaponName : to[index];
    }

    /// <summary>
    /// The GameData key ("level1".."level8") of a level scene, or null for another scene.
    /// </summary>
    public static string GetGameDataLevelNameByLoadedSceneName(string sceneName)
    {
        foreach (var pair in Defaults.scenesNamesFromIndex)
        {
            if (pair.Value == sceneName)
                return "level" + (Array.IndexOf(Defaults.ScenesNumberByOrder, pair.Key) + 1);
        }
        return null;
    }
}
