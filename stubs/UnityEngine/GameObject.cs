// Stands in for UnityEngine.GameObject: a named node holding a Transform and components, active or not,
// in a scene, kept across scene loads, or an asset (a prefab that is never awake).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int scene;
        /// <summary>
        /// Any string is kept as the tag here, while Unity rejects a tag that is not defined in its
        /// tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(typeof(Transform), name)
        {
        }

        public GameObject(string name, params Type[] components) : this(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), name)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            scene = Engine.assetDepth > 0 ? Engine.AssetScene : Engine.activeScene;
            Attach((Component)Activator.CreateInstance(transformType, true));
            Engine.AddRoot(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform node = transform; node != null; node = node.parentTransform)
                {
                    if (!node.gameObject.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Required components come first, as the editor adds them; a UI component needs a RectTransform.
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent requirement in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (requirement.type == typeof(RectTransform))
                {
                    UseRectTransform();
                }
                else if (GetComponent(requirement.type) == null)
                {
                    AddComponent(requirement.type);
                }
            }
            if (componentType == typeof(RectTransform))
            {
                return UseRectTransform();
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Engine.Refresh(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        private RectTransform UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform rect)
            {
                return rect;
            }
            rect = new RectTransform();
            rect.owner = this;
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            rect.children.AddRange(old.children);
            foreach (Transform child in old.children)
            {
                child.parentTransform = rect;
            }
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (T found in Collect<T>(false))
            {
                return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return new List<T>(Collect<T>(includeInactive)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return components.FindAll(component => component is T).ConvertAll(component => (T)(object)component).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform node = transform; node != null; node = node.parentTransform)
            {
                Component found = node.gameObject.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Depth first from this object; inactive objects are skipped unless asked for.
        internal IEnumerable<T> Collect<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            Stack<GameObject> open = new Stack<GameObject>();
            open.Push(this);
            while (open.Count > 0)
            {
                GameObject node = open.Pop();
                foreach (Component component in node.components.ToArray())
                {
                    if (component is T found)
                    {
                        yield return found;
                    }
                }
                List<Transform> children = node.transform.children;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (includeInactive || children[i].gameObject.active)
                    {
                        open.Push(children[i].gameObject);
                    }
                }
            }
        }

        // Calls the named method (public or not) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // A method is found only with exactly as many parameters as arguments, so a non-null
            // value skips zero-parameter receivers, which Unity would still call.
            object[] arguments = value == null ? new object[0] : new[] { value };
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour && Engine.Send(component, methodName, arguments))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            foreach (Transform node in Collect<Transform>(false))
            {
                // Each node is sent with DontRequireReceiver, so nothing is logged when no object
                // receives the message, whereas Unity's BroadcastMessage requires a receiver by
                // default.
                node.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        // An active object by name.
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.LiveRoots())
            {
                foreach (Transform node in root.Collect<Transform>(false))
                {
                    // Names are compared whole, so a slash-separated path matches only an object
                    // with that literal name, while Unity walks such a name down the hierarchy.
                    if (node.name == name)
                    {
                        return node.gameObject;
                    }
                }
            }
            return null;
        }

        internal void MoveToScene(int target)
        {
            scene = target;
            foreach (Transform child in transform.children)
            {
                child.gameObject.MoveToScene(target);
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
