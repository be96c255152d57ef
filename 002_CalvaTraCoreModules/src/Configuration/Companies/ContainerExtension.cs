/*
 * Registers the companies module's services, repositories and one hosted background service with
 * the dependency injection container, each with a scoped or transient lifetime.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Companies
{
    static class ContainerExtension
    {
        internal static void AddCompaniesServices(this IServiceCollection services)
        {
            // Services

            services.AddScoped<SeedDataService>();
            services.AddScoped<BulkImportService>();

            services.AddTransient<SystemSetupRepository>();

            // Consumers resolve the repository through ICompanyRepository, so the implementation
            // can be swapped here alone.
            services.AddScoped<ICompanyRepository, CompanyRepository>();
            services.AddTransient<CompaniesService>();
            services
                .AddHostedService<DataMaintenanceService>();

            services.AddScoped<CompanyThemeConfigurationService>();
        }
    }
}
