/*
 * Holds each Channel's parent, pause state and time scale, and attaches Updatables to channels.
 * The deltaTime an Updatable receives is scaled by its channel and that channel's parents.
 */
namespace Norbevex.Foundation.Base.TimeManagement
{
    public interface TimeManager
    {
        void RegisterChannel(Channel channel);
        void RegisterChannelToParent(Channel child, Channel parent);
        bool Has(Updatable updatable);
        void Pause(Channel channel);
        void RegisterUpdatable(Updatable updatable, Channel channel);
        void Resume(Channel channel);
        void SetChannelTimeScale(Channel channel, float scale);
        void UnRegisterUpdatable(Updatable updatable);
        bool IsChannelGloballyPaused(Channel channel);
    }
}
