// Stands in for UnityEngine.Events: UnityEvent and UnityEvent<T0> with persistent listeners (the ones a
// scene or prefab wires, copied by Instantiate with their target remapped) and runtime listeners
// (AddListener, not copied). Persistent listeners run first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unity's enum has three members, Off, EditorAndRuntime and RuntimeOnly, with RuntimeOnly
    /// equal to 2; this stub has no EditorAndRuntime, and RuntimeOnly is 1 here.
    /// </summary>
    public enum UnityEventCallState
    {
        Off,
        RuntimeOnly
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            persistentCalls[index].callState = state;
        }

        // Not Unity API: how the host wires a listener as the editor would. The method (public or not)
        // is found by name on the target; it gets the given constant arguments, or else the event's own.
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            if (Engine.FindMethod(target.GetType(), methodName, arguments.Length) == null && Engine.FindMethod(target.GetType(), methodName, 1) == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no method " + methodName);
            }
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });
        }

        protected void InvokePersistent(object[] eventArguments)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.callState == UnityEventCallState.Off || call.target == null)
                {
                    continue;
                }
                object[] arguments = call.arguments.Length > 0 ? call.arguments : eventArguments;
                MethodInfo method = Engine.FindMethod(call.target.GetType(), call.methodName, arguments.Length);
                if (method == null)
                {
                    arguments = call.arguments;
                    method = Engine.FindMethod(call.target.GetType(), call.methodName, arguments.Length);
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        /// <summary>
        /// This stub's UnityEvent&lt;T0&gt; has no RemoveListener, unlike Unity's, so a listener
        /// added here stays for the life of the event.
        /// </summary>
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
