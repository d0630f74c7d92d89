/*
 * Analytic event recording a failed free-coin attempt with the page and activity it came from.
 */
using Norbevex.Foundation.Base;

public class FreeCoinFailedEvent : AnalyticEvents
{
    public string pageSource;
    public string activitySource;

    public FreeCoinFailedEvent(string pageSource, string activitySource)
    {
        this.pageSource = pageSource;
        this.activitySource = activitySource;
    }
}
