// Stands in for UnityEngine's asset types: ScriptableObject, Sprite, Material,
// AudioClip, AnimationClip, TextAsset and AssetBundle. No art exists here: they are blank objects, and a
// clip lasts one second.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AnimationClip : Object
    {
        // Seconds; a placeholder clip lasts one second.
        public float length { get; } = 1;

        // A placeholder clip has no curves: sampling changes nothing.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public class TextAsset : Object
    {
    }

    // No bundles are built for this program: loading one fails as for a missing file.
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
