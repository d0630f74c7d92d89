/*
 * Double-credit consumable type; each instance compares equal to any other ConsumableDoubleCredit.
 */
using Norbevex.Foundation.Base;

public class ConsumableDoubleCredit : ConsumableType
{

    public override bool Equals(object obj) => obj is ConsumableDoubleCredit;

    public override int GetHashCode() => GetType().GetHashCode();
    
    public void PropagateUpdate(int amount)
    {
    }
}
