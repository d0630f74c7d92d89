/// <summary>
/// A match is loaded; amount is the entry price paid, 0 for a free entry.
/// </summary>
public class LoadMatchEvent : DifficultyCoreAnalyticEvents
{
    public int pageNumber;
    public int levelNumber;
    public string activitySource;
    public int amount;

    public LoadMatchEvent(int pageNumber, int levelNumber, string activitySource, int amount)
    {
        this.pageNumber = pageNumber;
        this.levelNumber = levelNumber;
        this.activitySource = activitySource;
        this.amount = amount;
    }
}
