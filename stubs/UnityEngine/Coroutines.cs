// Stands in for Unity's coroutine types: Coroutine, YieldInstruction, CustomYieldInstruction,
// WaitForSeconds (game time), WaitForEndOfFrame, WaitUntil, AsyncOperation and ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running routine; nested routines (a yielded IEnumerator or CustomYieldInstruction) run on its stack.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingFor;
        private int yieldFrame;
        private double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return waitingFor is WaitForEndOfFrame; }
        }

        // Anything but WaitForEndOfFrame resumes on a later frame than the one it was yielded in.
        internal bool Ready()
        {
            if (waitingFor is WaitForEndOfFrame)
            {
                return true;
            }
            if (Engine.frameCount <= yieldFrame)
            {
                return false;
            }
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Engine.Clock >= resumeAt;
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator routine = routines.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    routines.Pop();
                    done = routines.Count == 0;
                    continue;
                }
                if (routine.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                waitingFor = routine.Current;
                yieldFrame = Engine.frameCount;
                if (waitingFor is WaitForSeconds wait)
                {
                    // Seconds are counted as frames times Headless.FrameTime, so the wait ends on
                    // the first frame whose clock reaches this time; Unity's WaitForSeconds counts
                    // scaled game time instead.
                    resumeAt = Engine.Clock + wait.seconds;
                }
                return;
            }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    // The asset is found at once; the request is done at the end of the next frame.
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
