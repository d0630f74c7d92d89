/// <summary>
/// A card whose rank steps one way on every move while it is face up, wrapping within 1..13.
/// </summary>
public class ValueChangerCard : Card
{
    public enum Direction
    {
        Up,
        Down
    }

    public Direction direction;

    private ValueChangerCard(int id) : base(id)
    {
    }

    public ValueChangerCard(LevelConfig.CardEditorData config) : base(config)
    {
        direction = config.direction;
    }

    public override Card Duplicate(int cardId)
    {
        var card = new ValueChangerCard(cardId) {direction = direction};
        card.CopyFrom(this);
        return card;
    }
}
