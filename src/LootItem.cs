using UnityEngine;

/// <summary>
/// Loot a dead foe leaves: money, or rounds for the weapon it is named after. The hero takes it by
/// walking into it.
/// </summary>
public class LootItem : MonoBehaviour
{
    public int moneyCount;
    public string weaponName;
    public int roundsCount = 10;

    public void SetMoneyCount(int count)
    {
        moneyCount = count;
    }

    void OnTriggerEnter(Collider other)
    {
        CharacterMain hero = other.GetComponentInParent<CharacterMain>();
        if (hero == null || hero.myType != CharacterType.MainHero)
            return;
        IngameMoneyWeaponsData data = MainInGameLogic.GetInstance().cachedGameData;
        if (moneyCount > 0)
        {
            data.softMoneyAmountReceivedInlevel += moneyCount;
            data.softMoneyAmount += moneyCount;
        }
        else
        {
            Weapon.WeaponResource weapon = hero.characterWeaponsSet.GetAmmo(weaponName);
            if (weapon != null)
                weapon.allHavingrounds += roundsCount;
        }
        MainInGameLogic.GetInstance().lootManager.RemoveLootItem(gameObject);
        Destroy(gameObject);
    }
}
