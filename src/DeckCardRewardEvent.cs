using Norbevex.Foundation.Base;

/// <summary>
/// A deck card was drawn with a reward; listeners read the reward for streakNumber from the
/// reward controller.
/// </summary>
public class DeckCardRewardEvent : GameEvent
{
    public Card card;
    public int streakNumber;
    public int amount;

    public DeckCardRewardEvent(Card card, int streakNumber, int amount)
    {
        this.card = card;
        this.streakNumber = streakNumber;
        this.amount = amount;
    }
}
