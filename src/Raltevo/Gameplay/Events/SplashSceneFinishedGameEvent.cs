/*
 * Declares a GameEvent subclass with no data, so its type alone identifies the event.
 */
using Norbevex.Foundation.Base;

namespace Raltevo.Gameplay.Events
{
    public class SplashSceneFinishedGameEvent : GameEvent
    {
    }
}
