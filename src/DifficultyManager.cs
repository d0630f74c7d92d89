/*
 * Holds two global difficulty factors; the constructor passes the instance to
 * ConfigurationManager.Configure.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

public class DifficultyManager : Service
{
    public float globalDifficultyFactor;
    public float globalUnlinkedFactor = 0.01f;
    public DifficultyManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }
}
