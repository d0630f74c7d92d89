using Norbevex.Foundation.Base;

/// <summary>
/// A tableau match earned its credit: the card matched, its place in the streak and the credit.
/// </summary>
public class CardMatchScoreAppliedEvent : GameEvent
{
    public Card card;
    public int streakNumber;
    public int tableauCredit;

    public CardMatchScoreAppliedEvent(Card card, int streakNumber, int tableauCredit)
    {
        this.card = card;
        this.streakNumber = streakNumber;
        this.tableauCredit = tableauCredit;
    }
}
