/// <summary>
/// More-cards consumable whose instances all compare equal and hash alike; its PropagateUpdate does
/// nothing.
/// </summary>
public class ConsumableMoreCards : ConsumableType
{
    public override bool Equals(object obj)
    {
        return obj != null && obj is ConsumableMoreCards;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
    
    public void PropagateUpdate(int amount)
    {
        
    }
}
