namespace TelreTro
{
    /// <summary>
    /// The popup manager under this namespace's name: the one registered instance answers
    /// Find of both names and opens popups of both.
    /// </summary>
    public class UIManager : SeganX.UIManager
    {
    }
}
