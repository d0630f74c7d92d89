/*
 * In-game analytic event that adds a sequence step, a sequence name and an event id to the move
 * number and card.
 */
using Norbevex.Foundation.Base;

public class SequenceDoneEvent : InGameAnalyticEvents
{
    public int sequenceStep;
    public string sequenceName;
    public string eventId;

    public SequenceDoneEvent(int moveNumber, Card card, int sequenceStep, string sequenceName, string eventId) : base(moveNumber, card)
    {
        this.sequenceStep = sequenceStep;
        this.sequenceName = sequenceName;
        this.eventId = eventId;
    }
}
