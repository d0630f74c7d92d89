/*
 * Another ad analytic event subtype; its constructor passes the network name straight through.
 */
using Norbevex.Foundation.Base;

public class AdNoEvent : AdAnalyticEvents
{
    public AdNoEvent(string networkName) : base(networkName)
    {
    }
}
