/// <summary>
/// Base for wheel rewards: subclasses supply RewardAmount and ApplyReward and get two integers
/// stored unchanged for their use.
/// </summary>
public abstract class LuckyWheelReward
{
    protected readonly int number1;
    protected readonly int number2;

    public abstract int RewardAmount();
    public abstract void ApplyReward(bool isPremiumLuckyWheel);

    protected LuckyWheelReward(int number1, int number2)
    {
        this.number1 = number1;
        this.number2 = number2;
    }
}
