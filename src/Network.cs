/*
 * Part of a Network class that talks to the game server. GetBaseItem fetches the asset-bundle list
 * and config, prefixes each bundle address with the CDN address, then downloads the icon bundles
 * and hands their bytes to AssetData.LoadEncrypted before calling back. Every request goes through
 * one shared Popup_Loader, opened on demand and closed when it has no download in progress. A
 * reply of access_denied can trigger a fresh Login, after which the caller callback receives the
 * original response. Awake builds the request headers and may replace the first server address
 * with a saved one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using SeganX;


public partial class Network : Base
{
    #region     responses
    [Serializable]
    public class ResponseBase<T>
    {
        public T data;
        public string msg = "";
    }
    #endregion
    #region     bundle

    [Serializable]
    public class BundleAddress
    {
        public int id;
        public int version;
        public string uri = string.Empty;
        public bool enable = true;
        public List<int> authors = new List<int>();

        public override string ToString()
        {
            // The leading space lets Remove drop the trailing comma. Authors 4 and 9 give " 4,9,"
            // and then " 4,9"; an empty list leaves "".
            string auths = " ";
            foreach (int auth in authors) auths += auth + ",";
            auths = auths.Remove(auths.Length - 1);
            return "[" + id + "] [" + auths + "] " + uri;
        }
    }

    [Serializable]
    public class Config
    {
        public string cdnAddress = string.Empty;
        public string instagramLink = string.Empty;
        public string rateUsLink = string.Empty;
        public string socialShareLink = string.Empty;
    }

    [Serializable]
    public class ResponseBaseItem
    {
        public List<BundleAddress> assets = new List<BundleAddress>();
        public Config config = new Config();
    }
    #endregion
    /// <summary>
    /// The numeric values go to the server, both in the marketId query and in the market header.
    /// </summary>
    public enum Market
    {
        Null,
        Bazaar = 1,
        Charkhooneh = 6,
        Googleplay = 7,
        HamrahVas = 8,
    }
    public Market market;
    public int addressIndex;
    public string[] addressList;
    /// <summary>
    /// This property reads and writes the first entry of addressList, so the list needs at least
    /// one element.
    /// </summary>
    public string address
    {
        get => addressList[0];
        set => addressList[0] = value;
    }

    public int version = 3;
    string username = "";
    string password = "";
    List<BundleAddress> bundles = new List<BundleAddress>();
    Dictionary<string, string> header = new Dictionary<string, string>();
    Popup_Loader loader;
    void DownloadData<T>(string url, byte[] postData, Action<ResponseBase<T>> caller, Action<ResponseBase<T>> callback)
    {
        var ui = ServiceLocator.Find<UIManager>();

        if (loader == null)
            loader = ui.OpenPopup<Popup_Loader>();

        loader.DownloadText(url, postData, header, resjson =>
        {
            var res = JsonUtility.FromJson<ResponseBase<T>>(resjson);

            // A retry needs a caller, the access_denied message and both stored credentials. In
            // every other case the response goes to callback, denied or not.
            if (caller != null && res.msg == "access_denied" && username.HasContent() && password.HasContent())
                Login(username, password, (response, profile) => caller(res));
            else
                callback(res);

            // The popup closes only when no other download is still running on it.
            if (loader != null && !loader.isDownloading)
            {
                loader.Close();
                loader = null;
            }
        }, 0);
    }

    public void GetBaseItem(Action<ResponseBaseItem> callback)
    {
        DownloadData<ResponseBaseItem>(
            address + "game/base?clientVersion=" + version + "&marketId=" + (int)market, null, null, res =>
            {
                // The bundle list is replaced as a whole. GetAssetBundles looks ids up in it, so
                // it must be set before the icon downloads start.
                bundles = res.data.assets;
                // add cdn address 
                foreach (var bundle in bundles)
                    bundle.uri = res.data.config.cdnAddress + bundle.uri;
                // download icons
                List<int> iconAssetId = new List<int>();
                foreach (var bundle in bundles)
                {
                    // Icon bundles are picked by a substring of their full address.
                    if (bundle.uri.Contains("icon.telretro"))
                        iconAssetId.Add(bundle.id);
                }

                StartCoroutine(GetAssetBundles(iconAssetId, () =>
                {
                    callback(res.data);
                    if (!loader.isDownloading)
                    {
                        loader.Close();
                        loader = null;
                    }
                }));
            });
    }
    public void GetBookImage(string url, int version, Action<Sprite> callback, Action<float> onProgressCallback = null)
    {
        LoadFromCacheOrDownload(url, version, www =>
        {
            Sprite sp = null;
            if (www != null && www.texture != null)
            {
                // The sprite trims one pixel from each edge and is pivoted at its centre. A
                // 258×130 texture gives a 256×128 sprite that starts at (1,1).
                sp = Sprite.Create(www.texture,
                   new Rect(new Vector2(1, 1), new Vector2(www.texture.width - 2, www.texture.height - 2)),
                   new Vector2(0.5f, 0.5f));
            }
            callback(sp);
        }, onProgressCallback);
    }

    public IEnumerator GetAssetBundles(IList<int> bundleList, Action callback)
    {
        foreach (var bundleId in bundleList)
        {
            var bundleAddress = bundles.Find(x => x.id == bundleId);
            if (bundleAddress != null)
            {
                // A download starts for each listed id without waiting for the others to finish;
                // ids missing from bundles are skipped.
                loader.DownloadAndCache(bundleAddress.uri, bundleAddress.version, ws =>
                {
                    AssetData.LoadEncrypted(bundleAddress.id, ws.bytes);
                });
            }
        }
        while (loader.isDownloading) yield return new WaitForEndOfFrame();
        callback();
    }

    void Awake()
    {
        // The headers copy version and market as strings when Awake runs, so changing either field
        // later does not update them.
        header.Add("client-version", version.ToString());
        header.Add("market", ((int)market).ToString());

        var address = PlayerPrefsEx.GetString("Network.address", "");
        // A saved address replaces the first entry only when HasContent(5) accepts it.
        if (address.HasContent(5))
            this.address = address;
    }
}
