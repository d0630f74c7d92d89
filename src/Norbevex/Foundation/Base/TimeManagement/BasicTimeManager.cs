/*
 * Drives registered updatables through a tree of time channels. Each channel may have a parent, a
 * pause flag and a scale, held in separate maps keyed by channel. IsChannelGloballyPaused and
 * GlobalTimeScale walk up from a channel through Parent to combine these, and AdvanceTime uses
 * both for each updatable. Pause and Resume also notify the EventManager service.
 */
using System.Collections.Generic;

namespace Norbevex.Foundation.Base.TimeManagement
{
    /// <summary>
    /// Channels form a tree: a channel is paused when it or any parent is paused, and its time
    /// scale is its own multiplied by its parents'. Time moves only through AdvanceTime.
    /// </summary>
    public class BasicTimeManager : TimeManager
    {
        /// <summary>
        /// A channel missing here, or mapped to null, is a root and ends the walks. Parents must
        /// not form a cycle, or those walks never end.
        /// </summary>
        private readonly Dictionary<Channel, Channel> parents = new Dictionary<Channel, Channel>();
        /// <summary>
        /// A channel with no scale set contributes a factor of 1.
        /// </summary>
        private readonly Dictionary<Channel, float> timeScales = new Dictionary<Channel, float>();
        private readonly HashSet<Channel> pausedChannels = new HashSet<Channel>();
        /// <summary>
        /// Each updatable has one channel, and registering it again moves it.
        /// </summary>
        private readonly Dictionary<Updatable, Channel> updatables = new Dictionary<Updatable, Channel>();

        /// <summary>
        /// Runs over a snapshot, so updatables may register or unregister while being updated.
        /// </summary>
        public void AdvanceTime(float deltaTime)
        {
            foreach (var updatable in new List<KeyValuePair<Updatable, Channel>>(updatables))
            {
                if (!IsChannelGloballyPaused(updatable.Value))
                {
                    // Example: a tick of 0.2 on a channel scaled 0.5, whose parent is also scaled
                    // 0.5, calls Update(0.05).
                    updatable.Key.Update(deltaTime * GlobalTimeScale(updatable.Value));
                }
            }
        }

        public void RegisterChannel(Channel channel)
        {
            // Overwrites any parent set before, making the channel a root again.
            parents[channel] = null;
        }

        public void RegisterChannelToParent(Channel child, Channel parent)
        {
            parents[child] = parent;
        }

        public bool Has(Updatable updatable)
        {
            return updatables.ContainsKey(updatable);
        }

        public void Pause(Channel channel)
        {
            pausedChannels.Add(channel);
            // The event goes out even if the channel was already paused, and none is sent for the
            // channels under it.
            ServiceLocator.Find<EventManager>().Propagate(new TimeChannelStateChangedEvent(channel, true), this);
        }

        public void Resume(Channel channel)
        {
            // Clears only this channel's own flag, so it stays paused while any parent is paused.
            pausedChannels.Remove(channel);
            ServiceLocator.Find<EventManager>().Propagate(new TimeChannelStateChangedEvent(channel, false), this);
        }

        public void RegisterUpdatable(Updatable updatable, Channel channel)
        {
            updatables[updatable] = channel;
        }

        public void UnRegisterUpdatable(Updatable updatable)
        {
            updatables.Remove(updatable);
        }

        public void SetChannelTimeScale(Channel channel, float scale)
        {
            timeScales[channel] = scale;
        }

        public bool IsChannelGloballyPaused(Channel channel)
        {
            for (; channel != null; channel = Parent(channel))
            {
                if (pausedChannels.Contains(channel))
                {
                    return true;
                }
            }
            return false;
        }

        private float GlobalTimeScale(Channel channel)
        {
            float scale = 1;
            for (; channel != null; channel = Parent(channel))
            {
                if (timeScales.TryGetValue(channel, out var channelScale))
                {
                    scale *= channelScale;
                }
            }
            return scale;
        }

        private Channel Parent(Channel channel)
        {
            parents.TryGetValue(channel, out var parent);
            return parent;
        }
    }
}
