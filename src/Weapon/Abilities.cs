/*
 * Serializable per-weapon stats such as speed, damage, clip size and accuracy. The three auto-fire
 * getters take no input from these fields.
 */
using System;
using UnityEngine;
namespace Weapon
{
    #region Weapon Abilities
    [Serializable]
    public class Abilities
    {
        public string weaponIngameName;
        public float shotSpeed;
        public float damage;
        public int clipVol;
        public float accuracyNorm;
        public float accuracyAimed;
        public float burstK;

        public WeaponSpecType weaponType;
        /// <summary>
        /// Each of the three auto-fire getters returns -1 in every case.
        /// </summary>
        public float GetNormalAutoFireDistance()
        {
            return -1;
        }
        public float GetAimedAutoFireDistance()
        {
            return -1;
        }
        public float GetAutoFireTimeThreshHold()
        {
            return -1;
        }
    }
    #endregion
}
