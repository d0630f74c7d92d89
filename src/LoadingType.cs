/// <summary>
/// How SceneLoadingManager changes scene: through the Loading scene or a loading popup.
/// </summary>
public enum LoadingType
{
    Scene,
    Popup
}
