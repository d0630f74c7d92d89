// Stands in for UnityEngine.Rendering.SortingGroup: stored sorting values; nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
