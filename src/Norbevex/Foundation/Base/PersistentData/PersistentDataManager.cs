/*
 * Service that holds data loaders, loads or saves them, and finds one by type.
 */
namespace Norbevex.Foundation.Base.PersistentData
{
    public interface PersistentDataManager : Service
    {
        void Register(PersistentDataLoader loader);
        void Load();
        void Save();
        T Find<T>() where T : PersistentDataLoader;
    }
}
