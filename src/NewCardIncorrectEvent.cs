/*
 * Another in-game analytic event subtype passing the move number and card to its base.
 */
using Norbevex.Foundation.Base;

public class NewCardIncorrectEvent : InGameAnalyticEvents
{
    public NewCardIncorrectEvent(int moveNumber, Card card) : base(moveNumber, card)
    {
    }
}
