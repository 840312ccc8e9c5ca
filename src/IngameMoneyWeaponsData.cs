/*
 * Holds the player's money, gang, grenade and weapon state for one level. It starts from a
 * GameData at level start, and SaveToGameData writes it back and saves it to file. Weapons are
 * copied into new objects, so changes during the level stay here until saved.
 */
using System.Collections.Generic;

using UnityEngine;

public class IngameMoneyWeaponsData
{
    

    public int softMoneyAmountReceivedInlevel = 0;

    int _softMoneyAmount;
    public int softMoneyAmount
    {
        get { return _softMoneyAmount; }
        set
        {
            _softMoneyAmount = value;
            // Every assignment, including the one in the constructor, pushes the value to the
            // in-level money text, so the main process logic and its in-game menu must already
            // exist.
            MainProcessLogic.instance.mainIngameLogicInstance.GetIngameMenuElementsLogic().componentContainer.moneyComponent.text = _softMoneyAmount.ToString();
        }
    }

    public int hardMoneyAmount;
    public int gangSelected; //name
    public int gangAmmount;

    public int XPFromLevel = 0;

    /// <summary>
    /// Grenade counts from level start; SaveToGameData uses them to work out the total left.
    /// </summary>
    int allHavingGrenades;
    int inPackGrenades;
    public Dictionary<string, GameData.Weapon> weapons;
    
    public IngameMoneyWeaponsData(GameData _gameData)
    {
        softMoneyAmount = _gameData.getSoftMoneyAmount();

        softMoneyAmountReceivedInlevel = 0;

        gangSelected = _gameData.gangSelected;
        gangAmmount = _gameData.gangAmount;

        inPackGrenades = _gameData.grenadeSelected;
        allHavingGrenades = _gameData.grenadeAmount;

        hardMoneyAmount = _gameData.getHardMoneyAmount();

        weapons = new Dictionary<string, GameData.Weapon>();
        foreach (var itemPair in _gameData.weapons)
        {
            weapons.Add(itemPair.Key.Clone() as string,
                new GameData.Weapon(
                    itemPair.Value.name,
                    itemPair.Value.isBought,
                    itemPair.Value.ammo,
                    itemPair.Value.wasWatched,
                    itemPair.Value.isTrial,
                    itemPair.Value.wasTested
                    ));
        }
    }

    public IngameMoneyWeaponsData()
    {

    }
    
    public void SetNewRoundsValue(string weaponName, int rounds)
    {
        // Names arrive in the game's form and are converted to the menu form used as dictionary
        // keys; an unknown weapon throws KeyNotFoundException.
        string _weaponName = DataTransferGateway.WeaponNameTransfer(weaponName, DataTransferGateway.TransferDirection.GameToMenu);

        weapons[_weaponName].ammo = rounds;
    }

    public void SetBoughtWeapon(string weaponName, bool bought)
    {
        string _weaponName = DataTransferGateway.WeaponNameTransfer(weaponName, DataTransferGateway.TransferDirection.GameToMenu);
        weapons[_weaponName].isBought = bought;
    }

    

    public void SaveToGameData(GameData _gameData)
    {
        Debug.Log("Progress was saved to gamedata", true, null);

        _gameData.setSoftMoneyAmount(softMoneyAmount);
        _gameData.setHardMoneyAmount(hardMoneyAmount);
        _gameData.gangSelected = gangSelected;
        _gameData.gangAmount = gangAmmount;

        // Copies each Weapon, as the constructor does, so later in-level changes do not touch the
        // game data until the next save.
        _gameData.weapons = new Dictionary<string, GameData.Weapon>();
        foreach (var itemPair in weapons)
        {
            _gameData.weapons.Add(itemPair.Key, new GameData.Weapon(itemPair.Value.name, itemPair.Value.isBought, itemPair.Value.ammo, itemPair.Value.wasWatched, itemPair.Value.isTrial, itemPair.Value.wasTested));
        }

        string weaponName = DataTransferGateway.WeaponNameTransfer("throwweapon", DataTransferGateway.TransferDirection.GameToMenu);
        // The remaining grenades are read from the main in-game logic's cached game data, not from
        // this object's weapons.
        int _countOfAllGrenadesLeft = MainInGameLogic.GetInstance().cachedGameData.weapons[weaponName].ammo;
        _gameData.grenadeSelected = _countOfAllGrenadesLeft;
        // Grenades used in the level come off the total: with 10 owned, 4 taken in and 1 left, the
        // total becomes 10 - 4 + 1 = 7 and the selected count 1.
        _gameData.grenadeAmount = allHavingGrenades - inPackGrenades + _countOfAllGrenadesLeft;
        // The total is floored at zero.
        _gameData.grenadeAmount = _gameData.grenadeAmount < 0 ? 0 : _gameData.grenadeAmount;

        new Service.GameDataFileWork().SaveGameData(_gameData);
    }
}
