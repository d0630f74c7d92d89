namespace Norbevex.Foundation.Base.Logging
{
    /// <summary>
    /// Shows the player a short message, such as "not enough coins".
    /// </summary>
    public interface InGameMessageLogger : Service
    {
        void Log(string message);
    }
}
