// Stands in for the device side of UnityEngine: Application, Screen, QualitySettings, SleepTimeout,
// SystemInfo, Handheld, Time and Input. Platform calls are logged as one line each.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        // The folder in PERSISTENT_DATA_PATH when set, else one under the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "solitaire-saga") : path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string identifier { get { return "solitaire.saga"; } }

        public static string version { get { return "1.0"; } }

        public static int targetFrameRate { get; set; }

        // Reachable when an in-process server stand-in is registered.
        public static NetworkReachability internetReachability
        {
            get { return WWW.servers.Count == 0 ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            Headless.Log("[OpenURL] " + url);
        }

        // OnApplicationQuit goes to every live MonoBehaviour and the prefs are saved; the host then ends.
        public static void Quit()
        {
            Headless.Log("[Quit]");
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }

        // No advertising identifier here: false, as on a platform without one.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless"; } }

        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
    }

    public static class Handheld
    {
        // No video here: the movie is logged and counts as played.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Headless.Log("[movie] " + path);
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Minimal
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit
    }

    public static class Time
    {
        public static float deltaTime { get { return Headless.FrameTime; } }

        public static float time { get { return (float)Engine.Clock; } }
    }

    public static class Input
    {
        // Keys come from Headless.PressKey.
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }

        // No pointer here.
        public static Vector3 mousePosition { get { return Vector3.zero; } }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
