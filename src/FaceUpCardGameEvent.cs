/*
 * A game event that holds the Card passed to its constructor so listeners can read it.
 */
using Norbevex.Foundation.Base;

public class FaceUpCardGameEvent : GameEvent
{
    public Card card;

    public FaceUpCardGameEvent(Card card)
    {
        this.card = card;
    }
}
