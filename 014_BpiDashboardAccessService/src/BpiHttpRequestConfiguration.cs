namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;

    /// <summary>
    /// Describes one http request to the BPI server: address, method, content, the serializer of the data
    /// and the server user (the token user unless another is set).
    /// </summary>
    public class BpiHttpRequestConfiguration : IHttpRequestConfiguration
    {
        public BpiHttpRequestConfiguration(string url, IHttpObjectSerializer serializer, HttpRequestMethods method)
        {
            Url = url;
            Serializer = serializer;
            Method = method;
            UserKey = HttpRequestUserKeys.Token;
        }

        public string Url { get; set; }

        public HttpRequestMethods Method { get; private set; }

        public string ContentType { get; set; }

        public string Accept { get; set; }

        public bool RequireSession { get; set; }

        public IHttpObjectSerializer Serializer { get; private set; }

        public HttpRequestUserKeys UserKey { get; set; }
    }
}
