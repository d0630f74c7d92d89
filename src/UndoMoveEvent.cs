/*
 * In-game analytic event that adds an event id to the move number and card.
 */
using Norbevex.Foundation.Base;

public class UndoMoveEvent : InGameAnalyticEvents
{
    public string eventId;

    public UndoMoveEvent(int moveNumber, Card card, string eventId) : base(moveNumber, card)
    {
        this.eventId = eventId;
    }
}
