// Stands in for UnityEngine.Networking: a GET request answered through the same server stand-ins as WWW.
// No asset bundles are built for this program, so a downloaded bundle never loads.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private WebResponse response;

        internal UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string error { get { return response == null ? null : WWW.Error(response); } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            int started = Engine.frameCount;
            Engine.pending.Add(() =>
            {
                if (Engine.frameCount <= started)
                {
                    return false;
                }
                response = WWW.Answer(new WebRequestInfo { url = url, method = "GET", headers = new Dictionary<string, string>() });
                operation.progress = 1;
                operation.isDone = true;
                return true;
            });
            return operation;
        }

        /// <summary>
        /// Does nothing here, where Unity releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri);
        }
    }

    public class DownloadHandler
    {
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            Debug.LogError("Failed to load the asset bundle: " + (www.error ?? "no bundle data"));
            return null;
        }
    }
}
