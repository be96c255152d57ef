/*
 * Registers MigrationsService as transient, so each resolution gets a new instance with its own
 * dependencies.
 */
using CalvaTra.Core.Modules.Configuration.Migrations.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Migrations
{
    internal static class ContainerExtension
    {
        internal static void AddMigrationsServices(this IServiceCollection services)
        {
            services.AddTransient<MigrationsService>();
        }
    }
}
