// Stands in for UnityEngine's asset types: ScriptableObject, Sprite, Texture/Texture2D, Material,
// AudioClip, AnimationClip, TextAsset and AssetBundle. No art exists here: they are blank objects, and a
// clip's length is a value the host may set.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public class Texture : Object
    {
        public int width { get; }

        public int height { get; }
    }

    public sealed class Texture2D : Texture
    {
    }

    public class Material : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        // Seconds; a placeholder clip lasts one second unless the host says otherwise.
        public float length { get; set; } = 1;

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
    }
}
