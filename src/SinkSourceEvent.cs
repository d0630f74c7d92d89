/*
 * Analytic event describing an amount together with the page type, number and name, the activity
 * name and source, and an event id; each field is copied unchanged from the constructor.
 */
using Norbevex.Foundation.Base;

public class SinkSourceEvent : AnalyticEvents
{
    public string pageType;
    public string pageNumber;
    public string pageName;
    public string activityName;
    public string activitySource;
    public int amount;
    public string eventId;

    public SinkSourceEvent(string pageType, string pageNumber, string pageName, string activityName, string activitySource, int amount, string eventId)
    {
        this.pageType = pageType;
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.activityName = activityName;
        this.activitySource = activitySource;
        this.amount = amount;
        this.eventId = eventId;
    }
}
