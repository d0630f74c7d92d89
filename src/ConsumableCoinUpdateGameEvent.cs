using Norbevex.Foundation.Base;

/// <summary>
/// The coin stock changed; amount is the new stock, not the change.
/// </summary>
public class ConsumableCoinUpdateGameEvent : GameEvent
{
    public int amount;

    public ConsumableCoinUpdateGameEvent(int amount)
    {
        this.amount = amount;
    }
}
