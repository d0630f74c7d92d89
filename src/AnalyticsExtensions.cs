/*
 * Adds chainable dictionary setters: each writes through the indexer, so an existing key is
 * overwritten instead of throwing, and returns the same dictionary.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Unity.services;

public static class AnalyticsExtensions
{
    public static Dictionary<T, U> SetParam<T, U>(this Dictionary<T, U> dic, T key, U value)
    {
        dic[key] = value;
        return dic;
    }

    public static Dictionary<T, U> SetParam<T, U>(this Dictionary<T, U> dic, KeyValuePair<T, U> pair)
    {
        dic[pair.Key] = pair.Value;
        return dic;
    }
}
