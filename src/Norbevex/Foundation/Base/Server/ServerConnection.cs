using System;

namespace Norbevex.Foundation.Base.Server
{
    public interface ServerConnection : Service
    {
        /// <summary>
        /// Exactly one of the callbacks runs, with the response text or the reason of the failure.
        /// </summary>
        void Request(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure);
    }
}
