/*
 * Registers the sales module's repositories with the dependency-injection container and pulls in
 * the invoice and work-order registrations through their own extension methods, so one call to
 * AddSalesServices wires the whole module.
 */
using CalvaTra.Core.Modules.Sales.Dispatching.Repositories;
using CalvaTra.Core.Modules.Sales.Documents.Repositories;
using CalvaTra.Core.Modules.Sales.Invoices;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.Core.Modules.Sales.SalesOrders.Repositories;
using CalvaTra.Core.Modules.Sales.WorkOrders;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Sales
{
    internal static class ContainerExtension
    {
        internal static void AddSalesServices(this IServiceCollection services)
        {
            services
                .AddTransient<DriversRepository>()
                .AddTransient<VehiclesRepository>()
                .AddTransient<TransactionNotesRepository>();
            services.AddInvoiceServices();
            // Rental repositories are transient, so each resolution gets a new instance, while the
            // two sales-order repositories are scoped and shared by everything resolved within one
            // scope.
            services
                .AddTransient<RentalContractsRepository>()
                .AddTransient<RentalItemLogsRepository>()
                .AddTransient<RentalItemsRepository>()
                .AddTransient<RentalsRepository>()
                .AddTransient<RentalSurchargesRepository>()
                .AddScoped<SalesOrderRepository>()
                .AddScoped<SalesOrderViewRepository>();
            services.AddWorkOrderServices();
        }
    }
}
