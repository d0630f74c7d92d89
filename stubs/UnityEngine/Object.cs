// Stands in for UnityEngine.Object: the root of engine objects. A destroyed object equals null;
// Instantiate clones a whole hierarchy (or a ScriptableObject) with its serialized field values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get { return NameHolder.objectName; }
            set { NameHolder.objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        // A component's name is its GameObject's.
        internal virtual Object NameHolder { get { return this; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xIsNull = (object)x == null || x.destroyed;
            bool yIsNull = (object)y == null || y.destroyed;
            return xIsNull || yIsNull ? xIsNull && yIsNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, false, position, rotation);
        }

        // Removed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.doomed.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            // For a child object, this keeps its whole root hierarchy, where Unity only warns that
            // it works for root objects; a target that is neither a GameObject nor a Component
            // fails the cast and throws.
            gameObject.transform.root.gameObject.MoveToScene(Engine.KeptScene);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindAll<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.FindAll<T>()).ToArray();
        }
    }

    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideAndDontSave = 61
    }
}
