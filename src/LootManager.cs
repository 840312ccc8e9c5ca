/*
 * Keeps a capped first-in, first-out list of spawned loot objects. When adding an item pushes the
 * count past 20, the oldest object is destroyed and dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootManager
{
    private const int MAXLOOTCOUNT = 20;

    private List<GameObject> allLootList;

    public LootManager()
    {
        allLootList = new List<GameObject>();
    }

    public void AddLootItem(GameObject lootItem)
    {
        allLootList.Add(lootItem);
        if (allLootList.Count > MAXLOOTCOUNT)
        {
            Object.Destroy(allLootList[0]);
            allLootList.RemoveAt(0);
        }
    }

    public void RemoveLootItem(GameObject lootItem)
    {
        if (lootItem != null)
        {
            // Removing an item only forgets the object; it does not destroy it.
            allLootList.Remove(lootItem);
        }
    }
}
