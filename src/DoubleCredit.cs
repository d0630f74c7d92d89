/*
 * Lucky wheel reward that adds a random number of double credits to the inventory. It then
 * propagates a bonus event whose amount field is 0, not the granted count.
 */
using UnityEngine;
using Norbevex.Foundation.Base;

public class DoubleCredit : LuckyWheelReward
{
    public DoubleCredit(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        // Unity's integer Random.Range excludes the upper bound, so 1 and 4 give 1 to 3.
        return Random.Range(number1, number2);
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        int rewardAmount = RewardAmount();
        
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableDoubleCredit(), rewardAmount);
        ServiceLocator.Find<EventManager>().Propagate(
            new BonusEvent("on_demand", "double_credit", isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", 0), this);
    }
}
