/// <summary>
/// Ad event carrying only the ad network's name, kept by its base.
/// </summary>
public class AdReadyEvent : AdAnalyticEvents
{
    public AdReadyEvent(string networkName) : base(networkName)
    {
    }
}
