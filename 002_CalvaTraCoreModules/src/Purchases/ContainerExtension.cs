/*
 * Adds the purchases module to the dependency injection container; its single step hands off to
 * the purchase order registrations.
 */
using CalvaTra.Core.Modules.Purchases.PurchaseOrders;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Purchases
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Registers the purchases module: purchase orders.
        /// </summary>
        internal static void AddPurchaseServices(this IServiceCollection services)
        {
            services.AddPurchaseOrderServices();
        }
    }
}
