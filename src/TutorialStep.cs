/*
 * A game event carrying an interaction type string and a card rank, which defaults to 0 when left
 * out.
 */
using Norbevex.Foundation.Base;

public class TutorialStep : GameEvent
{
    public string interactionType;
    public int cardRank;

    public TutorialStep(string interactionType, int cardRank = 0)
    {
        this.interactionType = interactionType;
        this.cardRank = cardRank;
    }
}
