/*
 * In-game analytic event storing an event id besides the inherited move number and card.
 */
using Norbevex.Foundation.Base;

public class WildMoveEvent : InGameAnalyticEvents
{
    public string eventId;

    public WildMoveEvent(int moveNumber, Card card, string eventId) : base(moveNumber, card)
    {
        this.eventId = eventId;
    }
}
