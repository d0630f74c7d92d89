/*
 * Lucky wheel reward that adds wild cards to the consumable inventory, then propagates a bonus
 * event whose amount field is always 0.
 */
using UnityEngine;
using Norbevex.Foundation.Base;

public class FreeWildCard : LuckyWheelReward
{
    public FreeWildCard(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        // A zero number2 gives exactly number1; with number1 1 and number2 3, Random.Range returns
        // 1 or 2.
        return number2 == 0 ? number1 : Random.Range(number1, number2);
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        int rewardAmount = RewardAmount();
        
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableWildCard(), rewardAmount);
        ServiceLocator.Find<EventManager>()
            .Propagate(
                new BonusEvent("on_demand", "baba_card", isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", 0), this);
    }
}
