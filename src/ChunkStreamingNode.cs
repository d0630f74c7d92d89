using Norbevex.Foundation.Base;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ChunkStreamingNode : MonoBehaviour
{
    public string bundlePath;

    private void Start()
    {
        var chunkManager = ServiceLocator.Find<ChunkManager>();

        // The path is plain concatenation, so bundlePath must supply its own leading separator.
        // Loading is synchronous, and a missing bundle or Chunk_1 prefab fails here.
        AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + bundlePath);
        GameObject chunkPrefab = myLoadedAssetBundle.LoadAsset<GameObject>("Assets/Bundles/Chunk_1.prefab");
        GameObject chunk = chunkPrefab.Clone();
        chunk.transform.SetParent(transform);
        chunk.GetComponent<ChunkIcon>().Setup(chunkManager);
    }

    IEnumerator DoLoadFromCacheOrDownload(string url, int version, System.Action<AssetBundle> callback, System.Action<float> onProgressCallback = null)
    {
        UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle(bundlePath);
        yield return webRequest.SendWebRequest();
        callback(DownloadHandlerAssetBundle.GetContent(webRequest));
    }
}
