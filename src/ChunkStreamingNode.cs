/*
 * Loads an asset bundle from the streaming-assets folder at startup, clones one fixed chunk prefab
 * from it under this object and gives the clone the registered chunk manager. A coroutine helper
 * can instead fetch a bundle over the web and pass it to a callback.
 */
using Norbevex.Foundation.Base;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ChunkStreamingNode : MonoBehaviour
{
    public string bundlePath;

    private void Start()
    {
        // The chunk manager must already be registered with the service locator when this Start
        // runs.
        var chunkManager = ServiceLocator.Find<ChunkManager>();

        // The path is appended with no separator, so bundlePath must begin with one, e.g.
        // "/chunks".
        AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + bundlePath);
        GameObject chunkPrefab = myLoadedAssetBundle.LoadAsset<GameObject>("Assets/Bundles/Chunk_1.prefab");
        GameObject chunk = chunkPrefab.Clone();
        // The clone keeps its assets; the bundle itself is released so a later load can open it.
        myLoadedAssetBundle.Unload(false);
        chunk.transform.SetParent(transform);
        chunk.GetComponent<ChunkIcon>().Setup(chunkManager);
    }

    /// <summary>
    /// Waits for the web request to finish, then hands the bundle taken from its download handler
    /// to callback.
    /// </summary>
    IEnumerator DoLoadFromCacheOrDownload(string url, int version, System.Action<AssetBundle> callback, System.Action<float> onProgressCallback = null)
    {
        using UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle(url);
        yield return webRequest.SendWebRequest();
        callback(DownloadHandlerAssetBundle.GetContent(webRequest));
    }
}
