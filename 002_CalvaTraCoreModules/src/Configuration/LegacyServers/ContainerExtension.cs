using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using libc.eventbus.Types;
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
            services.AddTransient<IEventHandler<LegacyServerChangeEvent>, LegacyServerChangeEventHandler>();
            services.AddTransient<IEventHandler<CompanyUpdatedEvent>, CompanyUpdatedEventHandler>();
        }
    }
}
