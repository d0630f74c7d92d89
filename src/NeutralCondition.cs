/// <summary>
/// Accepts any card: the blank half of a mission step.
/// </summary>
public class NeutralCondition : Condition
{
    public bool IsSatisfied(Card card)
    {
        return true;
    }
}
