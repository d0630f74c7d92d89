// Stand-in for the Spine runtime's AnimationState, TrackEntry, Animation and ExposedList (Spine): tracks
// that play named animations on game time and report each completion after the animation's duration.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SkeletonData data;

        /// <summary>The present entry of each track, by track index; null where nothing plays.</summary>
        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        public float TimeScale { get; set; } = 1;

        /// <summary>Animations are found in `data`; with none, every name is a placeholder animation.</summary>
        internal AnimationState(SkeletonData data)
        {
            this.data = data ?? new SkeletonData();
        }

        /// <summary>Plays the animation on the track at once, in place of what played there and what was queued.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetEntry(trackIndex, data.FindAnimation(animationName), loop);
        }

        /// <summary>
        /// Queues the animation after the track's last entry, `delay` seconds after that entry started; a
        /// delay of 0 or less counts from the end of that entry (of its present loop when it loops).
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null;
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = Math.Max(delay, 0);
                return first;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            var entry = new TrackEntry(trackIndex, data.FindAnimation(animationName), loop);
            float duration = last.Animation.Duration;
            if (delay <= 0)
            {
                delay += last.loop && duration > 0 ? duration * (1 + (int)(last.trackTime / duration)) : Math.Max(duration, last.trackTime);
            }
            entry.Delay = delay;
            last.next = entry;
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            return SetEntry(trackIndex, new Animation("<empty>", mixDuration), false);
        }

        public void SetEmptyAnimations(float mixDuration)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                if (Tracks.Items[i] != null)
                {
                    SetEmptyAnimation(i, mixDuration);
                }
            }
        }

        /// <summary>
        /// Advances every track by `delta` seconds (times the time scales): an entry waits out its delay,
        /// fires Complete each time it reaches its end (each loop when it loops), and gives way to the
        /// entry queued after it once that entry's delay has passed on its time.
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                TrackEntry entry = Tracks.Items[i];
                if (entry == null)
                {
                    continue;
                }
                float time = delta * TimeScale * entry.TimeScale;
                if (entry.Delay > 0)
                {
                    entry.Delay -= time;
                    if (entry.Delay > 0)
                    {
                        continue;
                    }
                    time = -entry.Delay;
                    entry.Delay = 0;
                }
                entry.trackTime += time;
                float duration = entry.Animation.Duration;
                int completions = duration > 0 ? (int)(entry.trackTime / duration) : 1;
                while (entry.completions < (entry.loop ? completions : Math.Min(completions, 1)))
                {
                    entry.completions++;
                    entry.OnComplete();
                }
                TrackEntry next = entry.next;
                if (next != null && Tracks.Items[i] == entry && entry.trackTime >= next.Delay)
                {
                    next.trackTime = entry.trackTime - next.Delay;
                    next.Delay = 0;
                    Tracks.Items[i] = next;
                }
            }
        }

        /// <summary>Poses the skeleton from the tracks; true when any track plays an animation.</summary>
        public bool Apply(Skeleton skeleton)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                if (Tracks.Items[i] != null && Tracks.Items[i].Delay <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        private TrackEntry SetEntry(int trackIndex, Animation animation, bool loop)
        {
            var entry = new TrackEntry(trackIndex, animation, loop);
            Tracks.Set(trackIndex, entry);
            return entry;
        }
    }

    public class TrackEntry
    {
        /// <summary>Public here: the game reads the field itself.</summary>
        public int trackIndex;
        internal readonly bool loop;
        internal float trackTime;
        internal int completions;
        internal TrackEntry next;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            this.trackIndex = trackIndex;
            Animation = animation;
            this.loop = loop;
        }

        public int TrackIndex
        {
            get { return trackIndex; }
        }

        public Animation Animation { get; }

        /// <summary>Seconds to wait before playing (for a queued entry: after the previous entry started).</summary>
        public float Delay { get; set; }

        public float TimeScale { get; set; } = 1;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete()
        {
            Complete?.Invoke(this);
        }
    }

    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public float Duration { get; }
    }

    /// <summary>A list whose array is open to the caller.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[4];
        public int Count;

        /// <summary>Puts the item at the index, growing the list (with defaults) up to it.</summary>
        internal void Set(int index, T item)
        {
            if (index >= Items.Length)
            {
                Array.Resize(ref Items, Math.Max(index + 1, Items.Length * 2));
            }
            Items[index] = item;
            Count = Math.Max(Count, index + 1);
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
