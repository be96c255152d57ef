/*
 * Registers FeatureManager as the scoped implementation of IFeatureManager, so consumers resolve
 * the interface and receive one instance per scope.
 */
using CalvaTra.API.Modules.Configuration.Features;
using CalvaTra.Core.Modules.Configuration.Features.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Features;

internal static class ContainerExtension
{
    internal static IServiceCollection AddFeatureServices(this IServiceCollection services)
    {
        services.AddScoped<IFeatureManager, FeatureManager>();
        return services;
    }

}
