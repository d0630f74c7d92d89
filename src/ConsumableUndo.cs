/// <summary>
/// Undo consumable whose instances all compare equal and hash alike; its PropagateUpdate does
/// nothing.
/// </summary>
public class ConsumableUndo : ConsumableType
{
    public override bool Equals(object obj)
    {
        return obj != null && obj is ConsumableUndo;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
    
    public void PropagateUpdate(int amount)
    {
        
    }
}
