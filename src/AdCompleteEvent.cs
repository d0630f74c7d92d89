/// <summary>
/// A rewarded ad was watched to the end; amount is the coins granted for it, 0 when not given.
/// </summary>
public class AdCompleteEvent : AdAnalyticEvents
{
    public int amount;

    public AdCompleteEvent(string networkName, int amount = 0) : base(networkName)
    {
        this.amount = amount;
    }
}
