/*
 * Immutable event naming a time channel and whether it is now paused; both fields are set once in
 * the constructor.
 */
namespace Norbevex.Foundation.Base.TimeManagement
{
    public class TimeChannelStateChangedEvent : GameEvent
    {
        public readonly Channel channel;
        public readonly bool isPaused;

        public TimeChannelStateChangedEvent(Channel channel, bool isPaused)
        {
            this.channel = channel;
            this.isPaused = isPaused;
        }
    }
}
