namespace Norbevex.Foundation.Base
{
    /// <summary>
    /// Marks what ServiceLocator holds. MonoBehaviour services in the scene containers are found by
    /// this type.
    /// </summary>
    public interface Service
    {
    }
}
