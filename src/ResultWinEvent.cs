/// <summary>
/// A match was won; amount is the coins granted for the win.
/// </summary>
public class ResultWinEvent : DifficultyCoreAnalyticEvents
{
    public string matchId;
    public int amount;

    public ResultWinEvent(string matchId, int amount)
    {
        this.matchId = matchId;
        this.amount = amount;
    }
}
