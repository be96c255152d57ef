/*
 * Registers the purchase order search index configuration as a singleton ISearchIndexConfigService
 * and returns the collection so calls can be chained.
 */
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Purchases.PurchaseOrders.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Purchases.PurchaseOrders;

internal static class ContainerExtension
{
    internal static IServiceCollection AddPurchaseOrderServices(this IServiceCollection services)
    {
        services.AddSingleton<ISearchIndexConfigService, PurchaseOrderSearchIndexConfigurationService>();
        return services;
    }
}
