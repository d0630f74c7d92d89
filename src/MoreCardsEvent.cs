/*
 * In-game analytic event that extends the move number and card with an event id.
 */
using Norbevex.Foundation.Base;

public class MoreCardsEvent : InGameAnalyticEvents
{
    public string eventId;

    public MoreCardsEvent(int moveNumber, Card card, string eventId) : base(moveNumber, card)
    {
        this.eventId = eventId;
    }
}
