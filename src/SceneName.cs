/// <summary>
/// The scenes SceneLoadingManager goes between; each value is the scene's build index.
/// </summary>
public enum SceneName
{
    MapSaga = 2,
    Game = 3,
    Hub = 4
}
