/// <summary>
/// A card the deal leaves face down: it collects the flowers of the cards naming it as their bird
/// and flies out of the tableau once it has requiredFlowers of them.
/// </summary>
public class BirdCard : Card
{
    public int requiredFlowers;
    public int collectedFlowers;

    private BirdCard(int id) : base(id)
    {
    }

    public BirdCard(LevelConfig.CardEditorData config) : base(config)
    {
        requiredFlowers = config.requiredFlowers;
    }

    public override Card Duplicate(int cardId)
    {
        var card = new BirdCard(cardId) {requiredFlowers = requiredFlowers, collectedFlowers = collectedFlowers};
        card.CopyFrom(this);
        return card;
    }
}
