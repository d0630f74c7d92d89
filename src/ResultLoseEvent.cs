/// <summary>
/// A match was lost; pageNumber is the kind of loss and amount the coins granted anyway.
/// </summary>
public class ResultLoseEvent : DifficultyCoreAnalyticEvents
{
    public string matchId;
    public int pageNumber;
    public int amount;

    public ResultLoseEvent(string matchId, int pageNumber, int amount)
    {
        this.matchId = matchId;
        this.pageNumber = pageNumber;
        this.amount = amount;
    }
}
