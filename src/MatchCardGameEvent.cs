/*
 * A game event that carries the Card given at construction for listeners to inspect.
 */
using Norbevex.Foundation.Base;

public class MatchCardGameEvent : GameEvent
{
    public Card card;

    public MatchCardGameEvent(Card card)
    {
        this.card = card;
    }
}
