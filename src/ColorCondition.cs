/// <summary>
/// A Condition that a card meets when its color equals the color fixed at construction. Two
/// instances are equal only when they are exactly the same type and hold the same color. The hash
/// is the color's enum value, so equal conditions hash alike.
/// </summary>
public class ColorCondition : Condition
{
    private readonly CardConfig.Color requiredColor;

    public ColorCondition(CardConfig.Color requiredColor) => this.requiredColor = requiredColor;
    public CardConfig.Color RequiredColor() => requiredColor;
    public bool IsSatisfied(Card card) => card.color == requiredColor;

    private bool Equals(ColorCondition other) => requiredColor == other.requiredColor;

    public override bool Equals(object obj) {
        if(obj == null) return false;
        if(ReferenceEquals(this, obj)) return true;
        if(obj.GetType() != GetType()) return false;
        return Equals((ColorCondition) obj);
    }

    public override int GetHashCode() => (int) requiredColor;

    public override string ToString() => "Color: " + requiredColor + " ";
    
}
