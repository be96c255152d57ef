/*
 * Runs the OpenID app manager's EnsureApps once at host start-up, and the host awaits it while
 * starting.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;

public class OpenIdAppPopulator : IHostedService
{
    private readonly IServiceProvider serviceProvider;

    public OpenIdAppPopulator(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // The manager is resolved from a short-lived scope that is disposed once seeding ends,
        // because this service holds only the root provider.
        using (var scope = serviceProvider.CreateScope())
        {
            var appManager = scope.ServiceProvider.GetRequiredService<OpenIdAppManager>();

            await appManager.EnsureApps(cancellationToken);
        }
    }

    /// <summary>
    /// Nothing is kept between start and stop, so stopping does no work.
    /// </summary>
    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
