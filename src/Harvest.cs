/*
 * Lucky wheel reward that, when applied, only marks a harvest as available; it adds nothing to the
 * inventory and sends no event.
 */
using Norbevex.Foundation.Base;

public class Harvest : LuckyWheelReward
{
    public Harvest(int number1, int number2) : base(number1, number2)
    {
    }

    public override int RewardAmount()
    {
        return number1;
    }

    public override void ApplyReward(bool isPremiumLuckyWheel)
    {
        ServiceLocator.Find<HarvestManager>().SetExternallyHarvestAvailable(true);
    }
}
