using UnityEngine;

namespace Norbevex.Foundation.Base.PersistentData
{
    /// <summary>
    /// Keeps a loader's data as one JSON text in PlayerPrefs under the loader's key.
    /// </summary>
    public abstract class PlayerPrefsPersistentDataLoader<TData> : PersistentDataLoader where TData : class
    {
        private readonly string key;

        protected PlayerPrefsPersistentDataLoader(string key)
        {
            this.key = key;
        }

        public void Load()
        {
            Load(JsonUtility.FromJson<TData>(PlayerPrefs.GetString(key)));
        }

        public void Save()
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(DataToSave()));
        }

        /// <summary>
        /// data is null when nothing is stored yet, on a first run.
        /// </summary>
        protected abstract void Load(TData data);

        protected abstract TData DataToSave();
    }
}
