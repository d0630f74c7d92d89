/// <summary>
/// The choice made on a result popup: replay, close or next level, as the activity step.
/// </summary>
public class ResultChoiceEvent : DifficultyCoreAnalyticEvents
{
    public int pageNumber;
    public string pageName;
    public string pageSource;
    public int activityStep;

    public ResultChoiceEvent(int pageNumber, string pageName, string pageSource, int activityStep)
    {
        this.pageNumber = pageNumber;
        this.pageName = pageName;
        this.pageSource = pageSource;
        this.activityStep = activityStep;
    }
}
