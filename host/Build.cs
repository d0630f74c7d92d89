using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// What the editor gives a scene or a prefab: objects with their components, buttons wired to
    /// their handlers, and, for every serialized field the author left unset, what a saved scene
    /// holds: an object named after the field for a scene reference (buttons come only with their
    /// handlers), a prefab asset for a field named "...prefab...", a blank asset for art and
    /// clips, empty events, lists and strings.
    /// </summary>
    public static class Build
    {
        public static GameObject Node(Transform parent, string name, bool active = true)
        {
            var node = new GameObject(name);
            node.transform.SetParent(parent, false);
            node.SetActive(active);
            return node;
        }

        public static T Add<T>(Transform parent, string name) where T : Component
        {
            return Node(parent, name).AddComponent<T>();
        }

        /// <summary>
        /// A child named after the handler, whose button calls it on the target.
        /// </summary>
        public static Button Button(Transform parent, Object target, string handler, params object[] arguments)
        {
            var button = Add<Button>(parent, handler);
            button.onClick.AddPersistentListener(target, handler, arguments);
            return button;
        }

        public static void Buttons(Component target, params string[] handlers)
        {
            foreach (var handler in handlers)
                Button(target.transform, target, handler);
        }

        public static T[] Children<T>(Transform parent, string name, int count) where T : Component
        {
            var children = new T[count];
            for (int i = 0; i < count; i++)
                children[i] = Add<T>(parent, name);
            return children;
        }

        public static GameObject[] Nodes(Transform parent, string name, int count)
        {
            var nodes = new GameObject[count];
            for (int i = 0; i < count; i++)
                nodes[i] = Node(parent, name);
            return nodes;
        }

        public static T Blank<T>(string name) where T : Object
        {
            var blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = name;
            return blank;
        }

        public static List<T> Blanks<T>(string name, int count) where T : Object
        {
            var blanks = new List<T>();
            for (int i = 0; i < count; i++)
                blanks.Add(Blank<T>(name + i));
            return blanks;
        }

        /// <summary>
        /// A serialized field the game keeps private.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The prefab asset at "Prefabs/NAME"; it is built on its first load and kept, as Resources
        /// keeps what it loaded.
        /// </summary>
        public static T Prefab<T>(string name, Func<T> build) where T : Component
        {
            Headless.RegisterResource("Prefabs/" + name, () =>
            {
                var root = build().gameObject;
                Fill(root);
                return root;
            });
            return Resources.Load<T>("Prefabs/" + name);
        }

        public static void Fill(GameObject root)
        {
            foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (behaviour.GetType().Assembly == typeof(Main).Assembly)
                    FillFields(behaviour, behaviour.gameObject);
        }

        private static void FillFields(object target, GameObject owner)
        {
            for (var type = target.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly;
                    object value = field.GetValue(target);
                    if (serialized && (value == null || value is Object asset && asset == null) && field.FieldType != type)
                        field.SetValue(target, Value(field.FieldType, field.Name, owner));
                }
        }

        private static object Value(Type type, string name, GameObject owner)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (!typeof(Object).IsAssignableFrom(type))
            {
                if (!type.IsDefined(typeof(SerializableAttribute)) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                    return null;
                var value = Activator.CreateInstance(type);
                FillFields(value, null);
                return value;
            }
            if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type))
                return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
                return blank;
            }
            if (owner == null)
                return null;
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
                return Prefab(name, () =>
                {
                    var asset = Node(null, name);
                    asset.Part(type);
                    return asset.transform;
                }).gameObject.Part(type);
            if (type.Assembly == typeof(Main).Assembly && owner.GetComponentInParent(type) != null)
                return owner.GetComponentInParent(type);
            var node = Node(owner.transform, name);
            var part = node.Part(type);
            // A skeleton comes with its data asset, art like a sprite.
            if (part is Spine.Unity.SkeletonRenderer skeleton)
                skeleton.skeletonDataAsset = Blank<Spine.Unity.SkeletonDataAsset>(name);
            Fill(node);
            return part;
        }

        /// <summary>
        /// The GameObject itself, its Transform, or its component of that type (added if missing).
        /// </summary>
        private static object Part(this GameObject gameObject, Type type)
        {
            if (type == typeof(GameObject))
                return gameObject;
            return gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
        }
    }
}
