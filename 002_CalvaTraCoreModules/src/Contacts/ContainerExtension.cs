/*
 * Registers the contacts module's services in the dependency-injection container, one group per
 * record kind. Repositories, validation services and services are scoped, so each scope gets its
 * own instances. The search-index configurations are singletons, each added under the same
 * ISearchIndexConfigService interface. A consumer that takes
 * IEnumerable<ISearchIndexConfigService>, as SearchIndexRefresher does, therefore receives all of
 * them in registration order, and its FirstOrDefault lookup takes the first one that matches a
 * table.
 */
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using CalvaTra.Core.Modules.Contacts.Customers.Repositories;
using CalvaTra.Core.Modules.Contacts.Customers.Services;
using CalvaTra.Core.Modules.Contacts.Customers.Validation;
using CalvaTra.Core.Modules.Contacts.CustomerTypes.Repositories;
using CalvaTra.Core.Modules.Contacts.Employees.Repositories;
using CalvaTra.Core.Modules.Contacts.Employees.Services;
using CalvaTra.Core.Modules.Contacts.Employees.Validation;
using CalvaTra.Core.Modules.Contacts.Names.Repositories;
using CalvaTra.Core.Modules.Contacts.Names.Services;
using CalvaTra.Core.Modules.Contacts.Names.Validation;
using CalvaTra.Core.Modules.Contacts.Salespeople.Repositories;
using CalvaTra.Core.Modules.Contacts.Salespeople.Services;
using CalvaTra.Core.Modules.Contacts.SMS.Services;
using CalvaTra.Core.Modules.Contacts.Vendors.Repositories;
using CalvaTra.Core.Modules.Contacts.Vendors.Services;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Contacts
{
    /// <summary>
    /// Being internal, this extension can only be called from within its own assembly.
    /// </summary>
    internal static class ContainerExtension
    {
        /// <summary>
        /// Registers the contacts services: customers, employees, names, salespeople, vendors, zip
        /// codes, their code generation, search-index configurations and text messages. The
        /// validators and mappers are registered by the validation and mapper scans.
        /// </summary>
        internal static void AddContactsServices(this IServiceCollection services)
        {
            // Scoped; GetCode opens its own context from the company database factory on each
            // call.
            services.AddScoped<CodeGeneratorService>();

            services.AddScoped<ICustomerTypeRepository, CustomerTypeRepository>();
            services.AddScoped<ICustomersRepository, CustomersRepository>();
            // The validation services are registered by their concrete types, so consumers take
            // the class itself rather than an interface.
            services.AddScoped<CustomerValidationService>();
            services.AddScoped<ICustomersService, CustomersService>();
            // A singleton outlives every scope, so these configuration classes cannot take scoped
            // services such as the repositories above in their constructors.
            services.AddSingleton<ISearchIndexConfigService, CustomerSearchIndexConfigurationService>();

            services.AddScoped<IEmployeesRepository, EmployeesRepository>();
            services.AddScoped<EmployeeValidationService>();
            services.AddScoped<IEmployeesService, EmployeesService>();
            services.AddSingleton<ISearchIndexConfigService, EmployeeSearchIndexConfigurationService>();

            services.AddScoped<INamesRepository, NamesRepository>();
            services.AddScoped<NameValidationService>();
            services.AddScoped<INamesService, NamesService>();
            services.AddSingleton<ISearchIndexConfigService, NameSearchIndexConfigurationService>();

            services.AddScoped<ISalespersonRepository, SalespersonRepository>();
            services.AddScoped<ISalespersonCommissionRepository, SalesPersonCommissionRepository>();
            services.AddScoped<ISalespersonService, SalespersonService>();
            services.AddSingleton<ISearchIndexConfigService, SalespersonSearchIndexConfigurationService>();

            // Registered by its concrete type, so consumers ask for SmsService itself.
            services.AddScoped<SmsService>();

            services.AddScoped<IVendorsRepository, VendorsRepository>();
            services.AddScoped<VendorValidationService>();
            services.AddScoped<IVendorsService, VendorsService>();
            services.AddSingleton<ISearchIndexConfigService, VendorSearchIndexConfigurationService>();
            // Also registered by its concrete type, alongside the vendor services.
            services.AddScoped<CreateMissingLedgerVendorsService>();

            services.AddScoped<IZipCodesRepository, ZipCodesRepository>();
            services.AddScoped<IZipCodesService, ZipCodesService>();
            services.AddSingleton<ISearchIndexConfigService, ZipCodesSearchIndexConfigService>();

            // Geocoding adds its services through its own extension method, which runs after all
            // the registrations above.
            services.AddGeocodingServices();
        }
    }
}
