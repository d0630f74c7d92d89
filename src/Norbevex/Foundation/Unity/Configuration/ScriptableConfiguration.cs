/*
 * Base for ScriptableObject configurers that register themselves with a ConfigurationManager.
 */
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

namespace Norbevex.Foundation.Unity.Configuration
{
    public abstract class ScriptableConfiguration : ScriptableObject, Configurer
    {
        public abstract void RegisterSelf(ConfigurationManager manager);

        public T[] ShallowCopy<T>(T[] array) where T : ScriptableObject
        {
            T[] copy = new T[array.Length];
            for(int i = 0; i < array.Length; i++)
            {
                // Instantiate clones each element, so edits to the copies leave the source assets
                // unchanged.
                copy[i] = Instantiate(array[i]);
            }
            return copy;
        }
    }
}
