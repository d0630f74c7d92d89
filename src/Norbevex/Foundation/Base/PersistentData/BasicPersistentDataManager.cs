using System.Collections.Generic;
using UnityEngine;

namespace Norbevex.Foundation.Base.PersistentData
{
    public class BasicPersistentDataManager : PersistentDataManager
    {
        private readonly List<PersistentDataLoader> loaders = new List<PersistentDataLoader>();
        private int loadedLoadersCount;

        public void Register(PersistentDataLoader loader)
        {
            loaders.Add(loader);
        }

        /// <summary>
        /// Each loader is loaded once: a later Load reads only the loaders registered since, so the
        /// state already in the services is kept and nothing is applied twice.
        /// </summary>
        public void Load()
        {
            for (; loadedLoadersCount < loaders.Count; loadedLoadersCount++)
            {
                loaders[loadedLoadersCount].Load();
            }
        }

        /// <summary>
        /// Every loader writes its data, then the storage is flushed to the device.
        /// </summary>
        public void Save()
        {
            foreach (var loader in loaders)
            {
                loader.Save();
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The first registered loader of type T, or null.
        /// </summary>
        public T Find<T>() where T : PersistentDataLoader
        {
            foreach (var loader in loaders)
            {
                if (loader is T)
                {
                    return (T)loader;
                }
            }
            return default(T);
        }
    }
}
