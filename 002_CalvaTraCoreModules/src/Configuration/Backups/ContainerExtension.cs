/*
 * Registers both backup services as transient, so each resolution builds a new instance with its
 * own injected dependencies.
 */
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Backups
{
    internal static class ContainerExtension
    {
        internal static void AddBackupsServices(this IServiceCollection services)
        {
            services.AddTransient<CompanyBackupsService>();
            services.AddTransient<SystemBackupsService>();
        }
    }
}
