/*
 * Registers the services of every business module into the container in one call: configuration,
 * contacts, finance, inventory, purchases, reports and sales.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalvaTra.Core;
using CalvaTra.Core.Modules.Configuration;
using CalvaTra.Core.Modules.Contacts;
using CalvaTra.Core.Modules.Finance;
using CalvaTra.Core.Modules.Inventory;
using CalvaTra.Core.Modules.Purchases;
using CalvaTra.Core.Modules.Reports;
using CalvaTra.Core.Modules.Sales;

namespace CalvaTra.Core.Modules
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Only the configuration module is given the IConfiguration. The others register without
        /// it.
        /// </summary>
        internal static void AddModuleServices(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddConfigurationServices(configuration);
            services.AddContactsServices();
            services.AddFinanceServices();
            services.AddInventoryServices(); 
            services.AddPurchaseServices();
            services.AddReportServices();
            services.AddSalesServices();
        }
    }
}
