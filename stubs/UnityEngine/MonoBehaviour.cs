// Stands in for UnityEngine.MonoBehaviour: the base of game scripts, whose messages (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy...) the engine finds by name, public or not, and
// which runs coroutines and calls methods by name on game time.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        // The body runs at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invocations.Add(new Invocation { owner = this, methodName = methodName, at = Engine.Clock + time, repeatRate = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invocations.RemoveAll(invocation => ReferenceEquals(invocation.owner, this));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal double at;
        internal float repeatRate;
    }
}
