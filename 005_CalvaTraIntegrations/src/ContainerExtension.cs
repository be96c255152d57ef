/*
 * Registers this assembly's SolidMapper mappers and the IntegrationsStartup hosted service with
 * the dependency injection container through one extension method.
 */
using Microsoft.Extensions.DependencyInjection;
using SolidMapper;

namespace CalvaTra.Integrations
{
    public static class ContainerExtension
    {

        public static void AddIntegrationServices(this IServiceCollection services)
        {
            services.AddSolidMapper(typeof(ContainerExtension).Assembly);
            services.AddHostedService<IntegrationsStartup>();
        }

    }
}
