/*
 * In-game analytic event subtype forwarding the move number and card to its base.
 */
using Norbevex.Foundation.Base;

public class RewardCardEvent : InGameAnalyticEvents
{
    public RewardCardEvent(int moveNumber, Card card) : base(moveNumber, card)
    {
    }
}
