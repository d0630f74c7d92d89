/*
 * Two lucky-wheel rewards that each draw an amount, add that many of one consumable to the
 * inventory found through the service locator, then propagate a lucky-wheel bonus event.
 */
using UnityEngine;
using Norbevex.Foundation.Base;

public class FreeMoreCards : LuckyWheelReward
{
    public FreeMoreCards(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        // A zero second number means a fixed amount; otherwise Unity's integer Random.Range
        // excludes its upper bound, so (1, 4) yields 1, 2 or 3.
        if (number2 != 0)
        {
            return Random.Range(number1, number2);
        }
        else
        {
            return number1;
        }
    }
    
    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        // Rolled once here and used only for the inventory grant; the event below does not carry
        // it.
        int amount = RewardAmount();

        // adding more cards to the consumable.
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableMoreCards(), amount);

        // sending more cards event
        // The premium wheel is reported as 1, the regular wheel as 0.
        ServiceLocator.Find<EventManager>().Propagate(new BonusEvent("on_demand", "more_cards", isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", 0), this);
    }
}

public class FreeUndo : LuckyWheelReward
{
    public FreeUndo(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        // Same rule as above: a zero number2 returns number1 unchanged.
        if (number2 != 0)
        {
            return Random.Range(number1, number2);
        }
        else
        {
            return number1;
        }
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        int amount = RewardAmount();

        // adding undo to the consumable.
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableUndo(), amount);

        // sending undo event.
        ServiceLocator.Find<EventManager>().Propagate(new BonusEvent("on_demand", "undo_move", isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", 0), this);
    }
}
