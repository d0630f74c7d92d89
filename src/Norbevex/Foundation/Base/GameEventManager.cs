/*
 * Keeps a deduplicated list of listeners and dispatches each event to them in registration order,
 * passing the sender through.
 */
using System;
using System.Collections.Generic;

namespace Norbevex.Foundation.Base
{
    public class GameEventManager : EventManager, Service
    {
        private List<EventListener> listeners = new List<EventListener>(8);
        
        public void Register(EventListener listener)
        {
            // Keeps each listener at most once, so no listener receives one event twice.
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void UnRegister(EventListener listener)
        {
            listeners.Remove(listener);
        }

        public void Propagate(GameEvent evt, object sender)
        {
            // Dispatch walks a copy, so listeners may register or unregister during OnEvent; one
            // removed mid-dispatch still gets this event, and one added mid-dispatch does not.
            List<EventListener> snapshot = new List<EventListener>(listeners);
            for (int i = 0, count = snapshot.Count; i < count; i++)
            {
                snapshot[i].OnEvent(evt, sender);
            }
        }

        public bool Has(EventListener listener)
        {
            return listeners.Contains(listener);
        }

        public void Clear()
        {
            listeners.Clear();
        }

    }
}
