/*
 * In-game analytic event that records an event id along with the move number and card.
 */
using Norbevex.Foundation.Base;

public class NormalMoveEvent : InGameAnalyticEvents
{
    public string eventId;

    public NormalMoveEvent(int moveNumber, Card card, string eventId) : base(moveNumber, card)
    {
        this.eventId = eventId;
    }
}
