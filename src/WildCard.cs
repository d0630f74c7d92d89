/// <summary>
/// A card with no value. As the target it accepts any card; in the deck it keeps its wild face.
/// </summary>
public class WildCard : Card
{
    public WildCard(int id) : base(id)
    {
    }

    public override Card Duplicate(int cardId)
    {
        var card = new WildCard(cardId);
        card.CopyFrom(this);
        return card;
    }
}
