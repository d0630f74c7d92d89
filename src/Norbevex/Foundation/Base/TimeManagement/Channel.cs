namespace Norbevex.Foundation.Base.TimeManagement
{
    /// <summary>
    /// Identifies a time channel. Its parent, pause state and time scale are kept by the
    /// TimeManager it is registered with.
    /// </summary>
    public class Channel
    {
    }
}
