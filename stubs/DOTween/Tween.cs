// Stand-in for DOTween's Tween and Tweener (DG.Tweening): the timing every tween and sequence shares,
// run on the frame clock by DOTween's hidden updater.

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        /// <summary>The object the tween changes; when it is destroyed the tween is killed, as DOTween's safe mode does.</summary>
        internal UnityEngine.Object target;
        internal float delay;
        internal float duration;
        /// <summary>-1 loops for ever and never completes.</summary>
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal TweenCallback onComplete;
        /// <summary>Owned by a sequence, which then drives it instead of the updater.</summary>
        internal bool isSequenced;
        internal bool isComplete;
        internal int completedLoops;
        private bool started;
        private float elapsed;

        protected Tween()
        {
            DOTween.Add(this);
        }

        /// <summary>The time it takes inside a sequence, its delay included.</summary>
        internal float FullDuration
        {
            get { return delay + duration * loops; }
        }

        internal virtual bool IsTargetDestroyed()
        {
            return !ReferenceEquals(target, null) && target == null;
        }

        /// <summary>Takes the start values (once), as the tween's first update or ForceInit does.</summary>
        internal void Init()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        /// <summary>Advances a tween the updater owns: its delay first, then its timeline.</summary>
        internal void Update(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed >= delay)
            {
                Goto(elapsed - delay);
            }
        }

        /// <summary>
        /// Renders the timeline at `time` seconds after the start: every loop passed is played to its end
        /// and restarted, and past the last loop the end is rendered and OnComplete fires, once.
        /// </summary>
        internal void Goto(float time)
        {
            Init();
            bool ends = duration <= 0 || loops >= 0 && time >= duration * loops;
            int loop = ends ? System.Math.Max(loops, 1) - 1 : (int)(time / duration);
            for (; completedLoops < loop; completedLoops++)
            {
                Render(duration);
                RestartLoop();
            }
            Render(ends ? duration : time - loop * duration);
            if (ends)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
        }

        internal abstract void Startup();

        /// <summary>Shows the state at `position` seconds into the current loop.</summary>
        internal abstract void Render(float position);

        internal virtual void RestartLoop()
        {
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Turns the tween around: it starts at its end value and goes to the present value.</summary>
        internal abstract void SwapToFrom();

        /// <summary>The distance from the start value to the end value (a path's length for path tweens).</summary>
        internal abstract float Length();
    }

    public enum Ease
    {
        /// <summary>DOTween's default ease.</summary>
        OutQuad,
        Linear,
        InSine,
        OutBack,
        OutQuart
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public enum PathType
    {
        CubicBezier
    }

    public enum PathMode
    {
        Full3D
    }
}
