/// <summary>
/// Analytics event that carries the number of tableau cards still remaining, given at construction.
/// </summary>
public class EndMatchActivatedEvent : DifficultyCoreAnalyticEvents
{
    public int remainedTableauCards;

    public EndMatchActivatedEvent(int remainedTableauCards)
    {
        this.remainedTableauCards = remainedTableauCards;
    }
}
