// Stands in for UnityEngine.SceneManagement: a build list of scenes (registered by the host through
// Headless.RegisterScene), loads applied at the end of the frame, and asynchronous loads that hold at
// progress 0.9 until their activation is allowed.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is kept: Unity's buildIndex, path, isLoaded and its == operator are missing
    /// here.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> buildList = new Dictionary<int, KeyValuePair<string, Action>>();
        private static int pending = -1;
        private static Scene active = new Scene("");

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(IndexOf(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (InBuild(sceneBuildIndex))
            {
                pending = sceneBuildIndex;
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(IndexOf(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!InBuild(sceneBuildIndex))
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            int started = Engine.frameCount;
            Engine.pending.Add(() =>
            {
                if (Engine.frameCount <= started)
                {
                    return false;
                }
                operation.progress = 0.9f;
                if (!operation.allowSceneActivation)
                {
                    return false;
                }
                Activate(sceneBuildIndex);
                operation.progress = 1;
                operation.isDone = true;
                return true;
            });
            return operation;
        }

        private static int IndexOf(string sceneName)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in buildList)
            {
                if (scene.Value.Key == sceneName)
                {
                    return scene.Key;
                }
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        private static bool InBuild(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && !buildList.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            }
            return buildList.ContainsKey(sceneBuildIndex);
        }

        internal static void LoadPending()
        {
            if (pending >= 0)
            {
                int sceneBuildIndex = pending;
                pending = -1;
                Activate(sceneBuildIndex);
            }
        }

        private static void Activate(int sceneBuildIndex)
        {
            KeyValuePair<string, Action> scene = buildList[sceneBuildIndex];
            active = new Scene(scene.Key);
            Engine.LoadScene(scene.Value);
            try
            {
                if (sceneLoaded != null)
                {
                    sceneLoaded(active, LoadSceneMode.Single);
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        internal static void Reset()
        {
            buildList.Clear();
            pending = -1;
            active = new Scene("");
            sceneLoaded = null;
        }
    }
}
