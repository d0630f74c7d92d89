namespace TelreTro
{
    /// <summary>
    /// The popup base under this namespace's name.
    /// </summary>
    public abstract class UIState : SeganX.UIState
    {
    }
}
