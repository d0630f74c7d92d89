/*
 * Returns a random element using UnityEngine.Random.Range, whose int max is exclusive; an empty
 * list makes list[0] throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KitchenParadise.Utiltiy.Base
{
    public static class CollectionExtensions
    {
        public static T RandomElement<T>(this IList<T> list)
        {
            var randomIndex = Random.Range(0, list.Count);
            return list[randomIndex];
        }
    }
}
