/*
 * Both prize lists are built once per instance. A spin's prize is picked by index: each item's
 * chance is read in list order and given to WeightedRandomIndex. The index that comes back
 * therefore points at the same position in the list returned by NormalItems or PremiumItems.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Solitaire.Utiltiy.Base;

/// <summary>
/// The prizes of the lucky wheel, eight on the free normal wheel and eight on the paid premium
/// one, and the prize a spin stops on, drawn by the prizes' chances.
/// </summary>
public class LuckyWheelController : Service
{
    /// <summary>
    /// The chances here add up to 1: 0.2 + 0.15 + 0.15 + five times 0.1.
    /// </summary>
    private readonly List<LuckyWheelItem> normalItems = new List<LuckyWheelItem>
    {
        Item(0.2f, new CoinLucky(50, 0)),
        Item(0.15f, new FreeUndo(1, 0)),
        Item(0.15f, new CoinLucky(100, 0)),
        Item(0.1f, new FreeWildCard(1, 0)),
        Item(0.1f, new CoinLucky(150, 0)),
        Item(0.1f, new FreeMoreCards(1, 0)),
        Item(0.1f, new DoubleCredit(1, 2)),
        Item(0.1f, new FreeLevelEntry(1, 0))
    };

    /// <summary>
    /// These chances also add up to 1: 0.1 + four times 0.15 + three times 0.1.
    /// </summary>
    private readonly List<LuckyWheelItem> premiumItems = new List<LuckyWheelItem>
    {
        Item(0.1f, new CoinLucky(1000, 0)),
        Item(0.15f, new FreeWildCard(3, 0)),
        Item(0.15f, new CoinLucky(300, 0)),
        Item(0.15f, new FreeUndo(3, 0)),
        Item(0.15f, new CoinLucky(500, 0)),
        Item(0.1f, new FreeMoreCards(3, 0)),
        Item(0.1f, new DoubleCredit(2, 3)),
        Item(0.1f, new Harvest(1, 0))
    };

    /// <summary>
    /// Returns the list itself, not a copy, in the same order that TargetItemForNormalSpin indexes.
    /// </summary>
    public List<LuckyWheelItem> NormalItems()
    {
        return normalItems;
    }

    public List<LuckyWheelItem> PremiumItems()
    {
        return premiumItems;
    }

    public int TargetItemForNormalSpin()
    {
        return TargetItem(normalItems);
    }

    public int TargetItemForPremiumSpin()
    {
        return TargetItem(premiumItems);
    }

    private static int TargetItem(List<LuckyWheelItem> items)
    {
        return items.Select(x => x.Chance()).ToList().WeightedRandomIndex();
    }

    /// <summary>
    /// Wraps the single reward in a one-element list together with its chance.
    /// </summary>
    private static LuckyWheelItem Item(float chance, LuckyWheelReward reward)
    {
        return new LuckyWheelItem(new List<LuckyWheelReward> {reward}, chance);
    }
}
