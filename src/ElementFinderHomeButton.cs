/// <summary>
/// A MonoBehaviour with no members, so only its presence on an object matters.
/// </summary>
public class ElementFinderHomeButton : UnityEngine.MonoBehaviour
{
}
