// Stands in for UnityEngine.WWW: a request answered, at the end of a later frame, by the in-process server
// stand-in registered (Headless.RegisterServer) with the longest prefix of its URL; with none it fails
// as without a connection. No real address is ever called.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        internal static readonly Dictionary<string, Func<WebRequestInfo, WebResponse>> servers = new Dictionary<string, Func<WebRequestInfo, WebResponse>>();
        private WebResponse response;

        // A body makes it a POST.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            WebRequestInfo request = new WebRequestInfo { url = url, method = postData == null ? "GET" : "POST", body = postData, headers = headers ?? new Dictionary<string, string>() };
            int started = Engine.frameCount;
            Engine.pending.Add(() =>
            {
                if (Engine.frameCount <= started)
                {
                    return false;
                }
                response = Answer(request);
                return true;
            });
        }

        public string url { get; }

        public bool isDone { get { return response != null; } }

        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { return isDone ? Error(response) : null; } }

        public string text { get { return isDone && response.text != null ? response.text : ""; } }

        internal static WebResponse Answer(WebRequestInfo request)
        {
            string server = null;
            foreach (string prefix in servers.Keys)
            {
                if (request.url.StartsWith(prefix) && (server == null || prefix.Length > server.Length))
                {
                    server = prefix;
                }
            }
            return server == null ? new WebResponse { status = 0, error = "Cannot resolve destination host" } : servers[server](request);
        }

        internal static string Error(WebResponse response)
        {
            return response.error ?? (response.status >= 400 ? response.status.ToString() : null);
        }
    }
}
