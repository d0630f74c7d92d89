/*
 * Ad analytic event subtype adding no fields; the network name goes to the base constructor.
 */
using Norbevex.Foundation.Base;

public class AdYesEvent : AdAnalyticEvents
{
    public AdYesEvent(string networkName) : base(networkName)
    {
    }
}
