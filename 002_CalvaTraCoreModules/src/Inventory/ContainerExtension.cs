using CalvaTra.Core.Configuration.IdGen;
using CalvaTra.Core.Modules.Barcodes;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Contacts.Employees.Services;
using CalvaTra.Core.Modules.Inventory.Items.Repositories;
using CalvaTra.Core.Modules.Inventory.Items.Services;
using CalvaTra.Core.Modules.Inventory.ItemScans.Repositories;
using CalvaTra.Core.Modules.Inventory.ItemScans.Services;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Repositories;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Services;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation;
using CalvaTra.Core.Modules.Sales.WorkOrders.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Inventory
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Registers the inventory module: items, item scans with the id generator their ids come
        /// from, serial numbers, and the barcode resolver with the matchers for items, work
        /// orders and employees. Scoped lifetimes keep repositories and services on the request's database
        /// context.
        /// </summary>
        internal static void AddInventoryServices(this IServiceCollection services)
        {
            services.AddIdGenerator();

            services.AddScoped<IItemsRepository, ItemsRepository>();
            services.AddScoped<IItemsService, ItemsService>();
            // Singleton, so it holds only the context factory and creates a context per call.
            services.AddSingleton<ISearchIndexConfigService, ItemSearchIndexConfigurationService>();

            services.AddScoped<IItemScansRepository, ItemScansRepository>();
            services.AddScoped<IItemScanValidationService, ItemScanValidationService>();
            services.AddScoped<IItemScansService, ItemScansService>();

            services.AddScoped<ISerialNumbersRepository, SerialNumbersRepository>();
            services.AddScoped<SerialNumberValidationService>();
            services.AddScoped<ISerialNumbersService, SerialNumbersService>();

            services.AddBarcodeServices();
            services.AddScoped<IBarcodeMatcher, ItemBarcodeMatcher>();
            services.AddScoped<IBarcodeMatcher, WorkOrderBarcodeMatcher>();
            services.AddScoped<IBarcodeMatcher, EmployeeBarcodeMatcher>();
        }
    }
}
