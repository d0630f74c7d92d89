/*
 * Analytic event carrying a page source, an activity source and an event id, each stored unchanged
 * from the constructor arguments.
 */
using Norbevex.Foundation.Base;

public class FreeCoinSuccessEvent : AnalyticEvents
{
    public string pageSource;
    public string activitySource;
    public string eventId;

    public FreeCoinSuccessEvent(string pageSource, string activitySource, string eventId)
    {
        this.pageSource = pageSource;
        this.activitySource = activitySource;
        this.eventId = eventId;
    }
}
