// Not Unity API: the host-facing side of the engine stand-in (only host/ and tests call it). It registers
// what Unity would load from the build (scenes, Resources, servers, Java classes), steps frames, delivers
// keys and carries the output lines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Headless
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<string> lines = new List<string>();

        // Where lines go.
        public static Action<string> Output = Console.WriteLine;

        // Destroys every object and forgets scenes, resources, servers, Java classes, installed packages,
        // cached prefs, time, keys and the quit flag.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            WWW.servers.Clear();
            AndroidJavaObject.standIns.Clear();
            AndroidJavaObject.installedPackages.Clear();
            PlayerPrefs.Reset();
            Random.InitState(0);
            lines.Clear();
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManager.buildList[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        // The factory runs once, on the first load of the path, and what it makes is an asset.
        public static void RegisterResource(string path, Func<Object> factory)
        {
            Resources.factories[path] = factory;
        }

        public static void RegisterServer(string urlPrefix, Func<WebRequestInfo, WebResponse> handler)
        {
            WWW.servers[urlPrefix] = handler;
        }

        public static void RegisterJavaClass(string className, JavaClassStandIn standIn)
        {
            AndroidJavaObject.standIns[className] = standIn;
        }

        // Installs another app on the device, by its package name.
        public static void InstallPackage(string package)
        {
            AndroidJavaObject.installedPackages.Add(package);
        }

        public static void Step()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            for (double frames = Math.Ceiling(seconds / FrameTime - 0.001); frames > 0; frames--)
            {
                Engine.Frame();
            }
        }

        // Input.GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key)
        {
            Engine.keysPressed.Add(key);
        }

        public static bool QuitRequested { get { return Engine.quitRequested; } }

        // Roots kept by DontDestroyOnLoad, then the active scene's roots; hidden ones (hideFlags) left out.
        public static IEnumerable<GameObject> RootObjects
        {
            get { return Engine.LiveRoots().Where(root => (root.hideFlags & HideFlags.HideInHierarchy) == 0); }
        }

        public static void Log(string line)
        {
            lines.Add(line);
            if (Output != null)
            {
                Output(line);
            }
        }

        // Every line logged since Reset.
        public static List<string> Lines { get { return lines; } }
    }

    // A request as a server stand-in sees it.
    public class WebRequestInfo
    {
        public string url;
        public string method;
        public byte[] body;
        public Dictionary<string, string> headers;
    }

    public class WebResponse
    {
        public int status = 200;
        public string text;
        public string error;
    }

    // Answers for a Java class of the Android bridge.
    public abstract class JavaClassStandIn
    {
        // returnType is null for a void call.
        public abstract object CallStatic(string method, Type returnType, object[] args);

        public virtual object GetStatic(string field, Type type)
        {
            return null;
        }
    }
}
