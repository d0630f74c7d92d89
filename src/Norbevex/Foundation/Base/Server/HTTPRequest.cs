using System.Collections.Generic;

namespace Norbevex.Foundation.Base.Server
{
    /// <summary>
    /// Built by HTTPRequestBuilder. parameters go into the query string of a GET; body is sent by a
    /// POST.
    /// </summary>
    public class HTTPRequest
    {
        public string url;
        public HTTPRequestType requestType;
        public Dictionary<string, string> parameters = new Dictionary<string, string>();
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public string body;
    }
}
