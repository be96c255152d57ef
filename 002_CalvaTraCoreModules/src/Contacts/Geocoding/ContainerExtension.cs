/*
 * Registers the geocoding service with the dependency injection container as a scoped service.
 */
using CalvaTra.Core.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Contacts.Geocoding
{
    static class ContainerExtension
    {
        internal static void AddGeocodingServices(this IServiceCollection services)
        {
            services.AddScoped<GeocodingService>();
        }
    }
}
