using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Integrations
{
    /// <summary>
    /// Where the integrations reach their outside servers. The setting
    /// "Integrations:Servers:{host}" names the base address that serves the host instead, e.g.
    /// "Integrations:Servers:api.twilio.com" = "http://127.0.0.1:5101"; a host without a setting is
    /// reached at its own address. The settings are read on every request.
    /// </summary>
    public static class IntegrationServers
    {
        public static IConfiguration Configuration { get; set; }

        /// <summary>
        /// A client whose requests go to the configured servers.
        /// </summary>
        public static HttpClient HttpClient { get; } = new HttpClient(new ServersHandler());

        public static string Url(string url)
        {
            var uri = new Uri(url);
            var server = Server(uri);
            return server == null ? url : Url(uri, server).AbsoluteUri;
        }

        public static Uri Url(Uri uri)
        {
            var server = Server(uri);
            return server == null ? uri : Url(uri, server);
        }

        private static string Server(Uri uri)
        {
            var server = Configuration?[$"Integrations:Servers:{uri.Host}"];
            return string.IsNullOrWhiteSpace(server) ? null : server;
        }

        private static Uri Url(Uri uri, string server)
        {
            var baseUri = new Uri(server);
            return new UriBuilder(uri)
            {
                Scheme = baseUri.Scheme,
                Host = baseUri.Host,
                Port = baseUri.Port,
                Path = baseUri.AbsolutePath.TrimEnd('/') + uri.AbsolutePath
            }.Uri;
        }

        private class ServersHandler : DelegatingHandler
        {
            public ServersHandler() : base(new HttpClientHandler())
            {
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.RequestUri = Url(request.RequestUri);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
