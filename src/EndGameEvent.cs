/*
 * In-game analytic event subtype passing the move number and card to its base.
 */
using Norbevex.Foundation.Base;

public class EndGameEvent : InGameAnalyticEvents
{
    public EndGameEvent(int moveNumber, Card card) : base(moveNumber, card)
    {
    }
}
