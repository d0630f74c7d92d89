// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of tweens and callbacks placed at times; the
// sequence owns its tweens and plays them, and fires its callbacks, in timeline order.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        /// <summary>Kept sorted by time; entries at the same time stay in the order they were added.</summary>
        private readonly List<Entry> entries = new List<Entry>();

        internal Sequence()
        {
        }

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.isSequenced = true;
                duration = System.Math.Max(duration, time + tween.FullDuration);
            }
            else
            {
                duration = System.Math.Max(duration, time);
            }
            int index = entries.FindIndex(entry => entry.time > time);
            entries.Insert(index < 0 ? entries.Count : index, new Entry { time = time, tween = tween, callback = callback });
        }

        /// <summary>A tween the timeline has still to play lost its target (one that has played may go).</summary>
        internal override bool IsTargetDestroyed()
        {
            return entries.Exists(entry => !entry.done && entry.tween != null && entry.tween.IsTargetDestroyed());
        }

        internal override void Startup()
        {
        }

        /// <summary>Each tween takes its start values when the timeline reaches it.</summary>
        internal override void Render(float position)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                if (entry.done)
                {
                    continue;
                }
                if (entry.callback != null)
                {
                    if (entry.time <= position)
                    {
                        entry.done = true;
                        entry.callback();
                    }
                }
                else if (entry.time + entry.tween.delay <= position)
                {
                    entry.tween.Goto(position - entry.time - entry.tween.delay);
                    entry.done = entry.tween.isComplete;
                }
            }
        }

        internal override void RestartLoop()
        {
            foreach (Entry entry in entries)
            {
                entry.done = false;
                if (entry.tween != null)
                {
                    entry.tween.isComplete = false;
                    entry.tween.completedLoops = 0;
                    entry.tween.RestartLoop();
                }
            }
        }
    }
}
