/*
 * Ad analytic event subtype that only forwards the network name to its base.
 */
using Norbevex.Foundation.Base;

public class AdIncompleteEvent : AdAnalyticEvents
{
    public AdIncompleteEvent(string networkName) : base(networkName)
    {
    }
}
