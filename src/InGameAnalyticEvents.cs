/*
 * Base for in-game analytic events, storing the move number and the card involved.
 */
using Norbevex.Foundation.Base;

public class InGameAnalyticEvents : AnalyticEvents
{
    public int moveNumber;
    public Card card;

    public InGameAnalyticEvents(int moveNumber, Card card)
    {
        this.moveNumber = moveNumber;
        this.card = card;
    }
}
