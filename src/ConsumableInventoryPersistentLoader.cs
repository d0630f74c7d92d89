/*
 * Saves the consumable stock as a list of type name and count pairs, and restores it by creating
 * each type from its name and adding its stock to the inventory.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Each consumable is stored under its type name, so it is restored as a new instance of that type.
/// </summary>
public class ConsumableInventoryPersistentLoader : PlayerPrefsPersistentDataLoader<ConsumableInventoryPersistentLoader.Data>
{
    private readonly ConsumableInventory inventory;

    public ConsumableInventoryPersistentLoader(ConsumableInventory consumableInventory) : base("ConsumableInventory")
    {
        inventory = consumableInventory;
    }

    protected override void Load(Data data)
    {
        // With no saved data the inventory is left as it is.
        if (data == null)
        {
            return;
        }

        foreach (var item in data.items)
        {
            inventory.Add((ConsumableType)Activator.CreateInstance(Type.GetType(item.type)), item.stock);
        }
    }

    protected override Data DataToSave()
    {
        var data = new Data();
        foreach (var item in inventory.GetInventoryItems())
        {
            // item.Key is the consumable whose type name is stored; item.Value is its stock.
            data.items.Add(new Item { type = item.Key.GetType().Name, stock = item.Value });
        }
        return data;
    }

    [Serializable]
    public class Data
    {
        public List<Item> items = new List<Item>();
    }

    [Serializable]
    public class Item
    {
        public string type;
        public int stock;
    }
}
