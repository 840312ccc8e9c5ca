/*
 * Kinds of reward a loot box can give: energy, ammo, grenades and two currencies.
 */
using MaterialUI;
using UnityEngine;

namespace LootBoxTypes
{
    public enum RewardType
    {
        energy,
        ammo,
        grenades,
        softmoney,
        hardmoney
    }

    
}
