// Stands in for UnityEngine's built-in components: Camera (an orthographic view for the screen-world
// conversions), Canvas, CanvasGroup, Renderer, SpriteRenderer, MeshRenderer and AudioSource. They keep
// their values; nothing is drawn or heard.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed 1920 by 1080 screen, unlike Unity, which uses the real display size.
        /// </summary>
        private const float ScreenWidth = 1920;
        private const float ScreenHeight = 1080;

        /// <summary>
        /// Fixed size 5, so a pixel spans 10/1080 world units; Unity's is settable.
        /// </summary>
        private const float OrthographicSize = 5;

        // The enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.FindAll<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel { get { return 2 * OrthographicSize / ScreenHeight; } }

        /// <summary>
        /// Uses the camera position only, ignoring its rotation, unlike Unity's full camera
        /// transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - ScreenWidth / 2) * UnitsPerPixel, center.y + (position.y - ScreenHeight / 2) * UnitsPerPixel, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3((position.x - center.x) / UnitsPerPixel + ScreenWidth / 2, (position.y - center.y) / UnitsPerPixel + ScreenHeight / 2, position.z - center.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * ScreenWidth, position.y * ScreenHeight, position.z));
        }
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public float scaleFactor = 1;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Renderer : Component
    {
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    // Playing is a state: no sound is made and a clip does not end by itself.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float time;
        private bool playing;
        private bool paused;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        /// <summary>
        /// Starts at once, ignoring the time; Unity starts it at that DSP time.
        /// </summary>
        public void PlayScheduled(double time)
        {
            Play();
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = playing;
            playing = false;
        }

        public void UnPause()
        {
            playing = playing || paused;
            paused = false;
        }
    }
}
