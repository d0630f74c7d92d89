/// <summary>
/// A card of a ladder stage; clearing every ladder card of a stage deals the next one.
/// </summary>
public class LadderCard : Card
{
    private LadderCard(int id) : base(id)
    {
    }

    public LadderCard(LevelConfig.CardEditorData config) : base(config)
    {
    }

    public override Card Duplicate(int cardId)
    {
        var card = new LadderCard(cardId);
        card.CopyFrom(this);
        return card;
    }
}
