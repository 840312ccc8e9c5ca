// Stand-in for the cover-shooter package's WeaponDescription and WeaponAnimationType (the package is
// outside code, not here): one entry of a character motor's weapon list, as CharacterMain fills it.
using UnityEngine;

namespace ThirdPersonCover
{
    /// <summary>How a weapon is held and animated.</summary>
    public enum WeaponAnimationType
    {
        Pistol,
        Rifle,
        RLauncher,
        Shotgun,
        ThrowWeapon
    }

    public class WeaponDescription
    {
        public WeaponAnimationType AnimationType;
        public string inGameWeaponName;
        /// <summary>The weapon object made for this entry, once it is in the hand.</summary>
        public GameObject Item;
    }
}
