/// <summary>
/// A card with two ranks, rank2 one below rank (1 gives 13); it matches on either.
/// </summary>
public class BigCard : Card
{
    public int rank2;

    public BigCard(int id) : base(id)
    {
    }

    public BigCard(LevelConfig.CardEditorData config) : base(config)
    {
    }

    /// <summary>
    /// The dealer gives big cards only CardConfigBig values.
    /// </summary>
    public override void SetValue(CardConfig card)
    {
        base.SetValue(card);
        rank2 = ((CardConfigBig)card).rank2;
    }

    public override Card Duplicate(int cardId)
    {
        var card = new BigCard(cardId) {rank2 = rank2};
        card.CopyFrom(this);
        return card;
    }
}
