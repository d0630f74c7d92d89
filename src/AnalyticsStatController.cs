/// <summary>
/// Boosters used in this match, counted for the power-up events whichever way they were paid.
/// </summary>
public class AnalyticsStatController
{
    public int undo;
    public int moreCard;
    public int wildCard;
}
