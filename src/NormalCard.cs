/// <summary>
/// A plain card, valued by the level or by the dealer.
/// </summary>
public class NormalCard : Card
{
    public NormalCard(int id) : base(id)
    {
    }

    public NormalCard(LevelConfig.CardEditorData config) : base(config)
    {
    }

    public override Card Duplicate(int cardId)
    {
        var card = new NormalCard(cardId);
        card.CopyFrom(this);
        return card;
    }
}
