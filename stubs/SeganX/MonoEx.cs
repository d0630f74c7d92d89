// Stand-in for SeganX's MonoEx (global namespace): small helpers on strings, objects and lists.
using System.Collections.Generic;

public static class MonoEx
{
    public delegate float ReturnValue<T>(T obj);

    public static bool HasContent(this string self)
    {
        return !string.IsNullOrEmpty(self);
    }

    public static T As<T>(this object self) where T : class
    {
        return self as T;
    }

    /// <summary>The first item with the smallest value; default for an empty list.</summary>
    public static T FindMin<T>(this List<T> self, ReturnValue<T> returnValueFunc)
    {
        T result = default;
        float min = float.MaxValue;
        foreach (T item in self)
        {
            float value = returnValueFunc(item);
            if (value < min)
            {
                min = value;
                result = item;
            }
        }
        return result;
    }

    /// <summary>The first item with the largest value; default for an empty list.</summary>
    public static T FindMax<T>(this List<T> self, ReturnValue<T> returnValueFunc)
    {
        T result = default;
        float max = float.MinValue;
        foreach (T item in self)
        {
            float value = returnValueFunc(item);
            if (value > max)
            {
                max = value;
                result = item;
            }
        }
        return result;
    }

    /// <summary>An item drawn with UnityEngine.Random, so it follows the game's seed.</summary>
    public static T RandomOne<T>(this List<T> self)
    {
        return self[UnityEngine.Random.Range(0, self.Count)];
    }
}
