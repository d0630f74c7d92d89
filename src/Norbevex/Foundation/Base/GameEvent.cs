namespace Norbevex.Foundation.Base
{
    /// <summary>
    /// Base of everything propagated through the EventManager. Listeners tell events apart by type.
    /// </summary>
    public abstract class GameEvent
    {
    }
}
