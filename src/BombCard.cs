/// <summary>
/// A card whose counter drops by one on every move while it is face up; at 0 it explodes and the
/// game is lost. Undo raises the counter again.
/// </summary>
public class BombCard : Card
{
    public int counter;

    private BombCard(int id) : base(id)
    {
    }

    public BombCard(LevelConfig.CardEditorData config) : base(config)
    {
        counter = config.counter;
    }

    public override Card Duplicate(int cardId)
    {
        var card = new BombCard(cardId) {counter = counter};
        card.CopyFrom(this);
        return card;
    }
}
