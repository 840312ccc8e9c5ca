/*
 * WeaponResourceSet stores weapon state in a list and in a dictionary keyed by the lowercased
 * weapon type name, so GetAmmo lookups ignore case. WeaponResource holds purchase, slot, ability
 * and ammo state, and IsWeaponCanBeUsed combines these into a usability check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Weapon
{
    public class WeaponResourceSet
    {
        public List<WeaponResource> weaponResources = new List<WeaponResource>();
        private Dictionary<string, WeaponResource> cachedResources = new Dictionary<string, WeaponResource>();

        public WeaponResource GetAmmo(string _name)
        {
            try
            {
                // Any exception is caught, so both an unknown name and a null name return null.
                return cachedResources[(_name).ToLower()];
            }
            catch
            {
                return null;
            }
        }
        public void Add(WeaponResource _state)
        {
            weaponResources.Add(_state);
            // The list entry is added first, so a duplicate type name still lands in the list
            // before Dictionary.Add throws ArgumentException.
            cachedResources.Add(_state.wtypeName.ToString().ToLower(), _state);
        }
    }
    public class WeaponResource
    {
        public weaponnames wtypeName;
        public string inGameWeaponName;
        public string menuWeaponName;
        public bool isBought;
        public bool isWeaponinSlot;
        public bool isHaveAbilities;
        int _rounds, _allHavingRounds;

        public int rounds { get { return _rounds; } set { _rounds = value; } }
        public int allHavingrounds { get { return _allHavingRounds; } set { _allHavingRounds = value; } }

        public bool IsWeaponCanBeUsed()
        {
            // Throw weapons skip the bought and slot checks. For example, with abilities present,
            // rounds at 0 and allHavingrounds at 3, the weapon is usable even if it was never
            // bought.
            if (inGameWeaponName.ToLower() == "throwweapon")
            {
             return   isHaveAbilities && allHavingrounds + rounds > 0;
            }
            return isBought && isWeaponinSlot && isHaveAbilities && allHavingrounds + rounds > 0;
        }
    }
}
