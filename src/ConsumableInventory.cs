/*
 * Keeps a count for each consumable type as a service. Add and Consume change the count and then
 * pass the new stock to the type's PropagateUpdate. The key types' Equals and GetHashCode decide
 * which instances share one count.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;

public class ConsumableInventory : Service
{
    private Dictionary<ConsumableType, int> consumableInventory = new Dictionary<ConsumableType, int>();

    public void Add(ConsumableType consumableType, int number = 1)
    {
        if (consumableInventory.ContainsKey(consumableType))
        {
            consumableInventory[consumableType] += number;
        }
        else
        {
            consumableInventory.Add(consumableType, number);
        }

        consumableType.PropagateUpdate(GetStockNumber(consumableType));
    }

    /// <summary>
    /// A request for more than the stock leaves the count unchanged, but the current stock is still
    /// reported.
    /// </summary>
    public void Consume(ConsumableType consumableType, int number = 1)
    {
        if (Has(consumableType, number))
        {
            consumableInventory[consumableType] -= number;
        }
        
        consumableType.PropagateUpdate(GetStockNumber(consumableType));
    }

    public bool Has(ConsumableType consumableType, int number)
    {
        return consumableInventory.ContainsKey(consumableType) && consumableInventory[consumableType] >= number;
    }

    public int GetStockNumber(ConsumableType consumableType)
    {
        // A missing type leaves result at default 0, so unknown types read as empty stock.
        consumableInventory.TryGetValue(consumableType, out var result);

        return result;
    }

    public List<KeyValuePair<ConsumableType, int>> GetInventoryItems()
    {
        return consumableInventory.ToList();
    }
    
    public void ClearData()
    {
        // Sends no updates, so listeners keep the last counts they were given.
        consumableInventory = new Dictionary<ConsumableType, int>();
    }
}
