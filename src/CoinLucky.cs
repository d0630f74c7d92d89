/*
 * Grants a lucky wheel coin reward scaled by the current chunk's modifier. ApplyReward adds the
 * coins to the consumable inventory, then propagates a bonus event that carries the granted
 * amount.
 */
using UnityEngine;
using Norbevex.Foundation.Base;

public class CoinLucky : LuckyWheelReward
{
    public CoinLucky(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        float chunkModifier = ServiceLocator.Find<ChunkManager>().CurrentChunk().config.chunkModifier;
        // Rounds up, so number1 100 with modifier 1.234 gives 123.4 and then 124; number2 is not
        // used.
        return Mathf.CeilToInt(number1 * chunkModifier);
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        int rewardAmount = RewardAmount();

        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardAmount);
        ServiceLocator.Find<EventManager>()
            .Propagate(
                new BonusEvent("on_demand", string.Empty, isPremiumLuckyWheel ? 1 : 0, "lucky_wheel", rewardAmount),
                this);
    }
}
