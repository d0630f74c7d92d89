using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// ProfileManager keeps no state, so there is nothing to read or write.
/// </summary>
public class ProfileManagerPresistentLoader : PersistentDataLoader
{
    public ProfileManagerPresistentLoader(ProfileManager profileManager)
    {
    }

    public void Load()
    {
    }

    public void Save()
    {
    }
}
