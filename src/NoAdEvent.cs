/*
 * Ad analytic event subtype whose constructor only hands the network name onward.
 */
using Norbevex.Foundation.Base;

public class NoAdEvent : AdAnalyticEvents
{
    public NoAdEvent(string networkName) : base(networkName)
    {
    }
}
