/*
 * Registers the legacy-server services: ServerManagerService and CompanyDomainCache once per
 * process, so the manager's process watchers and their timers outlive requests, OpenIdAppManager
 * once per scope, and OpenIdAppPopulator as a hosted service started with the host.
 */
using CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers
{
    internal static class ContainerExtension
    {
        internal static void AddLegacyServerServices(this IServiceCollection services)
        {
            services.AddSingleton<ServerManagerService>();
            services.AddSingleton<CompanyDomainCache>();
            services.AddScoped<OpenIdAppManager>();
            services.AddHostedService<OpenIdAppPopulator>();
        }
    }
}
