/*
 * Lucky wheel reward that adds level entries to the consumable inventory. It then propagates a
 * free-entry bonus event with the premium flag sent as 1 or 0.
 */
using UnityEngine;
using Norbevex.Foundation.Base;

public class FreeLevelEntry : LuckyWheelReward
{
    public FreeLevelEntry(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        // A number2 of 0 gives a fixed number1; otherwise the upper bound is excluded, so 2 and 5
        // give 2 to 4.
        return number2 == 0 ? number1 : Random.Range(number1, number2);
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        int rewardAmount = RewardAmount();
        
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableLevelEntry(), rewardAmount);
        ServiceLocator.Find<EventManager>()
            .Propagate(
                new BonusEvent("on_demand", "free_entry", isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", 0),
                this);
    }
}
