/// <summary>
/// What a mission step asks of a matched card.
/// </summary>
public interface Condition
{
    bool IsSatisfied(Card card);
}
