// Not Unity API: the engine loop behind the stand-in. It keeps the scene roots, runs the messages of
// MonoBehaviours in Unity's order, the frames, coroutines, scheduled calls, deferred destruction and
// scene loads. The host drives it through Headless.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int AssetScene = -1;
        internal const int KeptScene = 0;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        internal static readonly List<Object> doomed = new List<Object>();
        // Work that finishes at the end of a later frame (loads, requests); true when finished.
        internal static readonly List<Func<bool>> pending = new List<Func<bool>>();
        internal static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int frameCount;
        // Lifecycle waits while the host builds a scene.
        internal static int suspended;
        // Objects made while a Resources factory runs are assets.
        internal static int assetDepth;
        internal static int activeScene = 1;
        private static int lastScene = 1;
        internal static bool quitRequested;

        internal static double Clock { get { return frameCount * (double)Headless.FrameTime; } }

        internal static void Frame()
        {
            frameCount++;
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            // No FixedUpdate, physics or rendering step runs in this loop, unlike Unity, which
            // calls FixedUpdate ahead of Update.
            MonoBehaviour[] current = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in current)
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in current)
            {
                if (behaviour.started && Live(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            ResumeCoroutines(false);
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.at <= Clock && invocations.Contains(invocation))
                {
                    invocation.at += invocation.repeatRate;
                    Send(invocation.owner, invocation.methodName);
                }
            }
            foreach (MonoBehaviour behaviour in current)
            {
                if (behaviour.started && Live(behaviour))
                {
                    Send(behaviour, "LateUpdate");
                }
            }
            ResumeCoroutines(true);
            while (doomed.Count > 0)
            {
                Object[] now = doomed.ToArray();
                doomed.Clear();
                foreach (Object obj in now)
                {
                    Destroy(obj);
                }
            }
            foreach (Func<bool> work in pending.ToArray())
            {
                if (work())
                {
                    pending.Remove(work);
                }
            }
            SceneManager.LoadPending();
            keysDown.Clear();
        }

        private static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.isActiveAndEnabled;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.WaitsForEndOfFrame == endOfFrame && coroutine.Ready())
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    coroutine.done = true;
                }
            }
        }

        internal static void AddRoot(GameObject gameObject)
        {
            if (gameObject.scene != AssetScene)
            {
                roots.Add(gameObject);
            }
        }

        // Objects kept across loads first, then the active scene's.
        internal static IEnumerable<GameObject> LiveRoots()
        {
            foreach (GameObject root in roots.FindAll(root => root.scene == KeptScene))
            {
                yield return root;
            }
            foreach (GameObject root in roots.FindAll(root => root.scene == activeScene))
            {
                yield return root;
            }
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject root in LiveRoots())
            {
                foreach (T found in root.Collect<T>(false))
                {
                    yield return found;
                }
            }
        }

        // Brings a MonoBehaviour's state in line with its object: Awake once when first active, then
        // OnEnable/OnDisable as it becomes active and enabled or stops being so. Assets never wake.
        internal static void Refresh(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour == null || behaviour.destroyed || suspended > 0 || behaviour.gameObject.scene == AssetScene)
            {
                return;
            }
            if (!behaviour.gameObject.activeInHierarchy)
            {
                if (behaviour.onEnabled)
                {
                    behaviour.onEnabled = false;
                    Send(behaviour, "OnDisable");
                }
                StopCoroutines(behaviour);
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviours.Add(behaviour);
                Send(behaviour, "Awake");
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (behaviour.enabled != behaviour.onEnabled)
            {
                behaviour.onEnabled = behaviour.enabled;
                Send(behaviour, behaviour.onEnabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Refresh(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (MonoBehaviour behaviour in new List<MonoBehaviour>(gameObject.Collect<MonoBehaviour>(true)))
                {
                    Retire(behaviour);
                }
                Transform transform = gameObject.transform;
                if (transform.parentTransform != null)
                {
                    transform.parentTransform.children.Remove(transform);
                }
                roots.Remove(gameObject);
                MarkDestroyed(gameObject);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour behaviour)
                {
                    Retire(behaviour);
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Retire(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed)
            {
                return;
            }
            if (behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                Send(behaviour, "OnDisable");
            }
            StopCoroutines(behaviour);
            invocations.RemoveAll(invocation => ReferenceEquals(invocation.owner, behaviour));
            behaviours.Remove(behaviour);
            if (behaviour.awoken)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // Instantiate: a GameObject (or a component's GameObject) is copied with its whole hierarchy;
        // other objects (ScriptableObjects) field by field. Awake and OnEnable run in the copy.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position = null, Quaternion? rotation = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Serialized.Create(original.GetType());
                map[original] = copy;
                Serialized.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone;
            suspended++;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        Serialized.CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                Transform transform = clone.transform;
                if (worldPositionStays)
                {
                    transform.localPosition = source.transform.position;
                    transform.localRotation = source.transform.rotation;
                    transform.localScale = source.transform.lossyScale;
                }
                transform.SetParent(parent, worldPositionStays);
                if (position != null)
                {
                    transform.position = position.Value;
                    transform.rotation = rotation.Value;
                }
            }
            finally
            {
                suspended--;
            }
            RefreshTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.transform.GetType(), source.name);
            copy.active = source.active;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component part = (Component)Serialized.Create(component.GetType());
                    copy.Attach(part);
                    map[component] = part;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Transform part = CloneTree(child.gameObject, map).transform;
                roots.Remove(part.gameObject);
                part.parentTransform = copy.transform;
                copy.transform.children.Add(part);
            }
            return copy;
        }

        internal static void LoadScene(Action build)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (root.scene != KeptScene)
                {
                    Destroy(root);
                }
            }
            activeScene = ++lastScene;
            suspended++;
            try
            {
                build();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject root in roots.ToArray())
            {
                RefreshTree(root);
            }
        }

        // The named message (public or not, declared here or in a base class) with that many parameters;
        // false when the object has none. An exception in it is logged, as Unity does.
        internal static bool Send(Component target, string message, params object[] arguments)
        {
            MethodInfo method = FindMethod(target.GetType(), message, arguments.Length);
            if (method == null)
            {
                return false;
            }
            try
            {
                // The return value is dropped, so a Start or other message declared to return
                // IEnumerator only builds its enumerator here, whereas Unity runs such a Start as
                // a coroutine.
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                for (Type level = type; level != null && found == null; level = level.BaseType)
                {
                    foreach (MethodInfo method in level.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethodDefinition)
                        {
                            found = method;
                            break;
                        }
                    }
                }
                methods[(type, name, parameterCount)] = found;
            }
            return found;
        }

        // Every live MonoBehaviour gets the message (OnApplicationQuit...).
        internal static void SendToAll(string message, params object[] arguments)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message, arguments);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots)
            {
                MarkDestroyed(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            doomed.Clear();
            pending.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            frameCount = 0;
            suspended = 0;
            assetDepth = 0;
            activeScene = 1;
            lastScene = 1;
            quitRequested = false;
        }
    }
}
