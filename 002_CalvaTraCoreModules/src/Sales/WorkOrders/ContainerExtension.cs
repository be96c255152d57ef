/*
 * Registers the work-order repository and service as scoped implementations of their interfaces,
 * and the work-order search-index configuration as a singleton ISearchIndexConfigService that
 * lives for the application's lifetime.
 */
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Sales.WorkOrders.Repositories;
using CalvaTra.Core.Modules.Sales.WorkOrders.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Sales.WorkOrders
{
    internal static class ContainerExtension
    {
        internal static void AddWorkOrderServices(this IServiceCollection services)
        {
            services.AddScoped<IWorkOrdersRepository, WorkOrdersRepository>();
            services.AddScoped<IWorkOrdersService, WorkOrdersService>();
            services.AddSingleton<ISearchIndexConfigService, WorkOrderSearchIndexConfigurationService>();
        }
    }
}
