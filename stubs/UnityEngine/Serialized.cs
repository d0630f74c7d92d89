// Not Unity API: Unity's rules for serialized fields, shared by Instantiate (which copies them) and
// JsonUtility (which reads and writes them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialized
    {
        private static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        // Public or [SerializeField] instance fields, not [NonSerialized], readonly or const, of a type
        // Unity serializes; base class fields first.
        internal static List<FieldInfo> Fields(Type type)
        {
            if (!fields.TryGetValue(type, out List<FieldInfo> found))
            {
                found = type.BaseType == null ? new List<FieldInfo>() : new List<FieldInfo>(Fields(type.BaseType));
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool reference = field.IsDefined(typeof(SerializeReference), true);
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                        && (field.IsPublic || reference || field.IsDefined(typeof(SerializeField), true))
                        && (reference || IsSerializable(field.FieldType)))
                    {
                        found.Add(field);
                    }
                }
                fields[type] = found;
            }
            return found;
        }

        // Single-dimension arrays and List<T> of serializable elements, primitives, strings, enums,
        // engine objects (by reference) and [Serializable] types of the game and the stand-ins.
        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                || typeof(Object).IsAssignableFrom(type)
                || type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                   && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        // A new instance through its parameterless constructor (field initializers run), else uninitialized.
        internal static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Fields(from.GetType()))
            {
                field.SetValue(to, Copy(field.GetValue(from), map));
            }
        }

        // Engine objects inside the copied hierarchy become their copies, other engine objects stay;
        // arrays, lists and serializable classes are copied deep.
        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            object result = type.IsValueType ? value : Create(type);
            CopyFields(value, result, map);
            return result;
        }
    }
}
