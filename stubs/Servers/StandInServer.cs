// A host for the stand-ins of outside servers: a small web server on 127.0.0.1 that serves one
// stand-in's routes. Port 0 takes a free port; Url gives the address it listens on.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StandIns
{
    public sealed class StandInServer : IAsyncDisposable
    {
        private readonly WebApplication app;

        private StandInServer(WebApplication app, string url)
        {
            this.app = app;
            Url = url;
        }

        public string Url { get; }

        public static async Task<StandInServer> StartAsync(Action<IEndpointRouteBuilder> map, int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.ClearProviders();
            // The stand-in is stopped by its owner; it does not hold the process open on exit.
            builder.Services.AddSingleton<IHostLifetime, OwnerLifetime>();
            var app = builder.Build();
            map(app);
            await app.StartAsync();

            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
            return new StandInServer(app, url);
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private sealed class OwnerLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
