/// <summary>
/// Ad-request event whose only data is the network name in its base.
/// </summary>
public class AdRequestEvent : AdAnalyticEvents
{
    public AdRequestEvent(string networkName) : base(networkName)
    {
    }
}
