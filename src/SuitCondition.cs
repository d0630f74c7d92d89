/// <summary>
/// A Condition that a card meets when its suit equals the suit fixed at construction. Two instances
/// are equal only when their runtime types match exactly and they hold the same suit. The hash is
/// the suit's enum value.
/// </summary>
public class SuitCondition : Condition
{
    private readonly CardConfig.Suit requiredSuit;

    public SuitCondition(CardConfig.Suit requiredSuit) => this.requiredSuit = requiredSuit;
    public CardConfig.Suit RequiredSuit() => requiredSuit;
    public bool IsSatisfied(Card card) => card.suit == requiredSuit;

    private bool Equals(SuitCondition other) => requiredSuit == other.requiredSuit;

    public override bool Equals(object obj) {
        if(obj == null) return false;
        if(ReferenceEquals(this, obj)) return true;
        if(obj.GetType() != GetType()) return false;
        return Equals((SuitCondition) obj);
    }

    public override int GetHashCode() => (int) requiredSuit;

    public override string ToString() => "Suit: " + requiredSuit + " ";
}
