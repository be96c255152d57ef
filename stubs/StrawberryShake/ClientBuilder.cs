// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core, .Transport.Http,
// .Transport.WebSockets), which no package source serves: the builder a generated client's
// registration returns, and the settings of its HTTP and WebSocket transports.
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using StrawberryShake.Transport.WebSockets;

namespace StrawberryShake
{
    public interface IClientBuilder<T> where T : IStoreAccessor
    {
        string ClientName { get; }

        /// <summary>
        /// The application's services the client was registered to.
        /// </summary>
        IServiceCollection Services { get; }

        /// <summary>
        /// The client's own services.
        /// </summary>
        IServiceCollection ClientServices { get; }
    }

    public class ClientBuilder<T> : IClientBuilder<T> where T : IStoreAccessor
    {
        public ClientBuilder(string clientName, IServiceCollection services, IServiceCollection clientServices)
        {
            ClientName = clientName ?? throw new ArgumentNullException(nameof(clientName));
            Services = services ?? throw new ArgumentNullException(nameof(services));
            ClientServices = clientServices ?? throw new ArgumentNullException(nameof(clientServices));
        }

        public string ClientName { get; }

        public IServiceCollection Services { get; }

        public IServiceCollection ClientServices { get; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    using StrawberryShake;

    public static class StrawberryShakeClientBuilderExtensions
    {
        /// <summary>
        /// Configures the named HTTP client the client's queries and mutations are posted with.
        /// </summary>
        public static IClientBuilder<T> ConfigureHttpClient<T>(
            this IClientBuilder<T> clientBuilder,
            Action<IServiceProvider, HttpClient> configureClient)
            where T : IStoreAccessor
        {
            clientBuilder.Services.AddHttpClient(clientBuilder.ClientName, configureClient);
            return clientBuilder;
        }

        /// <summary>
        /// Configures the socket the client's subscriptions run on.
        /// </summary>
        public static IClientBuilder<T> ConfigureWebSocketClient<T>(
            this IClientBuilder<T> clientBuilder,
            Action<IServiceProvider, ISocketClient> configureClient)
            where T : IStoreAccessor
        {
            clientBuilder.Services.TryAddSingleton<ISessionPool, SessionPool>();
            clientBuilder.Services.AddSingleton(new SocketClientConfiguration(clientBuilder.ClientName, configureClient));
            return clientBuilder;
        }
    }
}
