/*
 * Registers the invoice repositories and service as scoped and the invoice search index
 * configuration as a singleton.
 */
using Microsoft.Extensions.DependencyInjection;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Sales.Invoices.Repositories;
using CalvaTra.Core.Modules.Sales.Invoices.Services;

namespace CalvaTra.Core.Modules.Sales.Invoices
{
    internal static class ContainerExtension
    {
        internal static void AddInvoiceServices(this IServiceCollection services)
        {
            services.AddScoped<InvoicesRepository>();
            // This is a separate registration from the line above, so within one scope the
            // concrete type and the interface each resolve to their own instance.
            services.AddScoped<IInvoicesRepository, InvoicesRepository>();
            services.AddScoped<InvoicesLoadedRepository>();

            services.AddScoped<IInvoicesService, InvoicesService>();

            services.AddSingleton<ISearchIndexConfigService, InvoiceSearchIndexConfigurationService>();
        }
    }
}
