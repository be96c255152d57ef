using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.Core.Modules.Reports.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using Telerik.Reporting;
using Telerik.Reporting.Cache.File;
using Telerik.Reporting.Services;

namespace CalvaTra.Core.Modules.Reports
{
    internal static class ContainerExtension
    {
        // Add all services that are unique to the Reports module
        internal static void AddReportServices(this IServiceCollection services)
        {
            //Repositories
            services.AddTransient<CategoriesRepository>();
            services.AddTransient<ReportAuthorizationRepository>();
            services.AddTransient<ReportLogsRepository>();
            services.AddTransient<ReportsRepository>();
            services.AddTransient<StylesheetsRepository>();

            // Transient
            services.AddTransient<CategoriesService>();
            services.AddTransient<ReportsService>();

            // Scoped
            services.AddScoped<ReportAuthorizationService>();

            services.AddTransient<LegacyReportAuthorizationService>();
            services.AddTransient<StylesheetsService>();

            //Report/PDF Caching
            var reportCacheDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "report-cache");

            // The cache folder sits under the application base directory and is created once at
            // registration, before FileStorage is pointed at it.
            if(!Directory.Exists(reportCacheDirectory))
            {
                Directory.CreateDirectory(reportCacheDirectory);
            }

            // Registered so the configuration factory below can resolve it as the fallback
            // resolver.
            services.AddTransient<SOLMERENReportResolver>();

            // Built anew on each request for it; every instance shares the same cache folder.
            // Reports are first resolved as type names, and only those that fail resolution go on
            // to SOLMERENReportResolver.
            services.AddTransient(s =>
                     new ReportServiceConfiguration()
                     {
                          ReportingEngineConfiguration = s.GetRequiredService<IConfiguration>(), // Implementation of IConfiguration should be passed on in .NET Core applications
                          HostAppId = "SOLMERENServer.Core",
                          Storage = new FileStorage(reportCacheDirectory),
                          ReportSourceResolver = new TypeReportSourceResolver()
                                                  .AddFallbackResolver(s.GetRequiredService<SOLMERENReportResolver>())
                     } as IReportServiceConfiguration);

        }
    }
}
