namespace Norbevex.Foundation.Base.Server
{
    /// <summary>
    /// Each setter returns the builder, so a request is written as one chain ending in Build. A
    /// header or parameter added twice keeps the last value.
    /// </summary>
    public class HTTPRequestBuilder
    {
        private readonly HTTPRequest request = new HTTPRequest();

        public HTTPRequestBuilder SetURL(string url)
        {
            request.url = url;
            return this;
        }

        public HTTPRequestBuilder SetType(HTTPRequestType requestType)
        {
            request.requestType = requestType;
            return this;
        }

        public HTTPRequestBuilder SetBody(string body)
        {
            request.body = body;
            return this;
        }

        public HTTPRequestBuilder AddHeader(string key, string value)
        {
            request.headers[key] = value;
            return this;
        }

        public HTTPRequestBuilder AddParameters(string key, string value)
        {
            request.parameters[key] = value;
            return this;
        }

        public HTTPRequest Build()
        {
            return request;
        }
    }
}
