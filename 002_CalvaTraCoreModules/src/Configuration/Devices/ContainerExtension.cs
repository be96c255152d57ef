/*
 * Registers the device repository and service as scoped behind their interfaces, so consumers ask
 * for IDeviceService or IDevicesRepository and get one instance per scope.
 */
using CalvaTra.Core.Modules.Configuration.Devices.Repositories;
using CalvaTra.Core.Modules.Configuration.Devices.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Devices
{
    internal static class ContainerExtension
    {
        internal static void AddDevicesServices(this IServiceCollection services)
        {
            services.AddScoped<IDevicesRepository, DevicesRepository>();
            services.AddScoped<IDeviceService, DeviceService>();
        }
    }
}
