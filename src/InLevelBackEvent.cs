/*
 * In-game analytic event that adds an event id to the inherited move number and card.
 */
using Norbevex.Foundation.Base;

public class InLevelBackEvent : InGameAnalyticEvents
{
    public string eventId;

    public InLevelBackEvent(int moveNumber, Card card, string eventId) : base(moveNumber, card)
    {
        this.eventId = eventId;
    }
}
