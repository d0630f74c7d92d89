/*
 * Coin consumable whose instances all compare equal and share one hash. PropagateUpdate sends the
 * amount as a coin update event.
 */
using Norbevex.Foundation.Base;

public class ConsumableCoin : ConsumableType
{
    public override bool Equals(object obj)
    {
        return obj != null && obj is ConsumableCoin;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
    
    public void PropagateUpdate(int amount)
    {
        ServiceLocator.Find<EventManager>().Propagate(new ConsumableCoinUpdateGameEvent(amount), this);
    }
}
