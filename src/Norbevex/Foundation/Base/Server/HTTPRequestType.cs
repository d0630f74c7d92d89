namespace Norbevex.Foundation.Base.Server
{
    /// <summary>
    /// Only these two request methods can be expressed.
    /// </summary>
    public enum HTTPRequestType
    {
        GET,
        POST
    }
}
