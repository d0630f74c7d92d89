/// <summary>
/// Wild-card consumable whose instances all compare equal and hash alike; its PropagateUpdate does
/// nothing.
/// </summary>
public class ConsumableWildCard : ConsumableType
{
    public override bool Equals(object obj)
    {
        return obj != null && obj is ConsumableWildCard;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
    
    public void PropagateUpdate(int amount)
    {
        
    }
}
