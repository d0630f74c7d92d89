namespace Norbevex.Foundation.Base.PlatformFunctionality
{
    public interface PlatformFunctionalityManager : Service
    {
        /// <summary>
        /// Returns the platform's version code as a plain int.
        /// </summary>
        int VersionCode();
    }
}
