// Stands in for UnityEngine.Assertions and UnityEngine.UIElements, which the game only imports: the
// namespaces exist, with no types that could clash with UnityEngine.UI (Image, Button).
namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class Placeholder
    {
    }
}
