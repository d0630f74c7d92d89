/*
 * One wheel slot: a chance and a list of rewards copied at construction. ApplyItem applies each
 * reward in list order with the premium flag.
 */
using System.Collections.Generic;

public class LuckyWheelItem
{
    private readonly List<LuckyWheelReward> rewards;
    private readonly float chance;

    public LuckyWheelItem(List<LuckyWheelReward> rewards, float chance)
    {
        this.rewards = new List<LuckyWheelReward>(rewards);
        this.chance = chance;
    }

    public List<LuckyWheelReward> Rewards()
    {
        // Returns the internal list itself, so changes to it alter this slot.
        return rewards;
    }
    
    public float Chance()
    {
        return chance;
    }
    
    public void ApplyItem(bool isPremiumLuckyWheel)
    {
        for (var i = 0; i < rewards.Count; i++)
        {
            rewards[i].ApplyReward(isPremiumLuckyWheel);
        }
    }
}
