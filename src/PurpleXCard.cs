/// <summary>
/// A card that, once faced up, leaves the tableau and pushes number new cards onto the front of
/// the deck.
/// </summary>
public class PurpleXCard : Card
{
    public int number;

    private PurpleXCard(int id) : base(id)
    {
    }

    public PurpleXCard(LevelConfig.CardEditorData config) : base(config)
    {
        number = config.number;
    }

    public override Card Duplicate(int cardId)
    {
        var card = new PurpleXCard(cardId) {number = number};
        card.CopyFrom(this);
        return card;
    }
}
