/// <summary>
/// A kind of stock in the ConsumableInventory. Implementations are equal by type, so each kind has
/// one entry.
/// </summary>
public interface ConsumableType
{
    /// <summary>
    /// Called with the new stock after every change.
    /// </summary>
    void PropagateUpdate(int amount);
}
