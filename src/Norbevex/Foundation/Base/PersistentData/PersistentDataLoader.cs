namespace Norbevex.Foundation.Base.PersistentData
{
    /// <summary>
    /// Moves one service's state between the service and the device's storage.
    /// </summary>
    public interface PersistentDataLoader
    {
        void Load();
        void Save();
    }
}
