/*
 * In-game analytic event subtype that forwards the move number and card unchanged.
 */
using Norbevex.Foundation.Base;

public class NewCardCorrectEvent : InGameAnalyticEvents
{
    public NewCardCorrectEvent(int moveNumber, Card card) : base(moveNumber, card)
    {
    }
}
