// Stand-in for SeganX's GameObjectEx (global namespace): cloning objects and components.
using UnityEngine;

public static class GameObjectEx
{
    public static GameObject Clone(this GameObject self)
    {
        return Object.Instantiate(self);
    }

    public static T Clone<T>(this T self, Transform parent, bool worldPositionStays = false) where T : Component
    {
        return Object.Instantiate(self, parent, worldPositionStays);
    }
}
