/*
 * Registers the barcode resolver in the dependency-injection container as a scoped service, one
 * instance per scope.
 */
using CalvaTra.Core.Modules.Barcodes.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Barcodes;

internal static class ContainerExtension
{
    internal static IServiceCollection AddBarcodeServices(this IServiceCollection services)
    {
        services.AddScoped<BarcodeResolver>();
        return services;
    }
}
