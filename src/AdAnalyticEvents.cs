/// <summary>
/// Category base for rewarded-ad events; the network name is reported as the activity source.
/// </summary>
public class AdAnalyticEvents : AnalyticEvents
{
    public string networkName;

    public AdAnalyticEvents(string networkName)
    {
        this.networkName = networkName;
    }
}
