using CalvaTra.Core.Modules.Configuration.Galaxy.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Galaxy;

internal static class ContainerExtension
{
    /// <summary>
    /// The Galaxy licence server's GraphQL address is the "Galaxy:Url" setting; the key-request
    /// subscription goes to the same address over WebSocket.
    /// </summary>
    internal static void AddGalaxyServices(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<GalaxyService>();
        // One subscription per server, so the connection is shared.
        services.AddSingleton<GalaxyConnectionService>();
        services.AddGalaxyClient()
            .ConfigureHttpClient((serviceProvider, client) => client.BaseAddress = new Uri(configuration["Galaxy:Url"]))
            .ConfigureWebSocketClient((serviceProvider, client) => client.Uri = WebSocketAddress(configuration["Galaxy:Url"]));
    }

    private static Uri WebSocketAddress(string address)
    {
        var uri = new UriBuilder(address);
        uri.Scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
        return uri.Uri;
    }
}
