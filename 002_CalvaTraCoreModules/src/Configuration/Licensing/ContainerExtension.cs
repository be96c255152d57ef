/*
 * Registers licensing: machine info and public key services as singletons shared by the whole
 * process, and the licence key and feature services as scoped, with one instance per scope.
 */
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Licensing;

internal static class ContainerExtension
{
    internal static void AddLicensingServices(this IServiceCollection services)
    {
        // The machine id is read once per process.
        services.AddSingleton<MachineInfoService>();
        services.AddSingleton<PublicKeyService>();
        services.AddScoped<LicenseKeyService>();
        services.AddScoped<FeatureService>();
    }
}
