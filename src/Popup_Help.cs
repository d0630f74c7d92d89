/// <summary>
/// Help popup that adds nothing to the base UIState behavior.
/// </summary>
public class Popup_Help : SeganX.UIState
{
}
