/*
 * Service through which listeners register and events are propagated with their sender.
 */
namespace Norbevex.Foundation.Base
{
    public interface EventManager : Service
    {
        void Register(EventListener listener);
        void UnRegister(EventListener listener);
        void Propagate(GameEvent evt, object sender);
    }
}
