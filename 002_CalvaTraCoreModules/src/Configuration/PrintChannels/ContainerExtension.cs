/*
 * Registers the print channel repository, validation service and service as scoped. All three are
 * created once per scope, so the service receives the repository and validator made in that same
 * scope.
 */
using CalvaTra.Core.Modules.Configuration.PrintChannels.Repositories;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Services;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels
{
    internal static class ContainerExtension
    {
        internal static void AddPrintChannelServices(this IServiceCollection services)
        {
           services.AddScoped<IPrintChannelsRepository, PrintChannelsRepository>(); 
           services.AddScoped<IPrintChannelValidationService, PrintChannelValidationService>();
           services.AddScoped<IPrintChannelsService, PrintChannelsService>();
        }
    }
}
