/*
 * Registers the services of every configuration area in the dependency-injection container through
 * one extension method. Each area's own ContainerExtension adds that area's registrations, and the
 * configuration is forwarded only to the Galaxy area. SystemConfigService is the one service
 * registered here directly rather than through an area helper.
 */
using CalvaTra.Core.Modules.Configuration.DocumentGeneration;
using Microsoft.Extensions.Configuration;
using CalvaTra.Core.Modules.Configuration.Backups;
using CalvaTra.Core.Modules.Configuration.Companies;
using CalvaTra.Core.Modules.Configuration.Galaxy;
using CalvaTra.Core.Modules.Configuration.Integrations;
using CalvaTra.Core.Modules.Configuration.Devices;
using CalvaTra.Core.Modules.Configuration.Dashboards;
using CalvaTra.Core.Modules.Configuration.LegacyServers;
using CalvaTra.Core.Modules.Configuration.Licensing;
using CalvaTra.Core.Modules.Configuration.Migrations;
using CalvaTra.Core.Modules.Configuration.Search;
using CalvaTra.Core.Modules.Configuration.ShortLinks;
using CalvaTra.Core.Modules.Configuration.Users;
using CalvaTra.Core.Modules.Configuration.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Calls the area helpers one after another on the same collection. With
        /// Microsoft.Extensions.DependencyInjection, if two areas register the same service type,
        /// resolving a single instance returns the one registered later, so reordering these calls
        /// can change which implementation is used.
        /// </summary>
        internal static void AddConfigurationServices(this IServiceCollection services, IConfiguration configuration)
        {
            // Every area class is also named ContainerExtension, so each is called through its
            // full namespace rather than as an extension on services; a plain name would resolve
            // to this enclosing class instead.
            CalvaTra.Core.Modules.Configuration.Backups.ContainerExtension.AddBackupsServices(services);
            CalvaTra.Core.Modules.Configuration.Companies.ContainerExtension.AddCompaniesServices(services);
            CalvaTra.Core.Modules.Configuration.Dashboards.ContainerExtension.AddDashboardServices(services);
            CalvaTra.Core.Modules.Configuration.Devices.ContainerExtension.AddDevicesServices(services);
            CalvaTra.Core.Modules.Configuration.Features.ContainerExtension.AddFeatureServices(services);
            CalvaTra.Core.Modules.Configuration.DocumentGeneration.ContainerExtension.AddDocumentGenerationServices(services);
            // Galaxy is the only area here that receives the IConfiguration, so it can read
            // settings while registering its services.
            CalvaTra.Core.Modules.Configuration.Galaxy.ContainerExtension.AddGalaxyServices(services, configuration);
            CalvaTra.Core.Modules.Configuration.Integrations.ContainerExtension.AddIntegrationServices(services);
            CalvaTra.Core.Modules.Configuration.LegacyServers.ContainerExtension.AddLegacyServerServices(services);
            CalvaTra.Core.Modules.Configuration.Licensing.ContainerExtension.AddLicensingServices(services);
            CalvaTra.Core.Modules.Configuration.Migrations.ContainerExtension.AddMigrationsServices(services);
            CalvaTra.Core.Modules.Configuration.PreviousVersion.ContainerExtension.AddPreviousVersionServices(services);
            CalvaTra.Core.Modules.Configuration.PrintChannels.ContainerExtension.AddPrintChannelServices(services);
            CalvaTra.Core.Modules.Configuration.Search.ContainerExtension.AddSearchServices(services);
            CalvaTra.Core.Modules.Configuration.ShortLinks.ContainerExtension.AddShortLinksServices(services);
            // Registered as transient under its concrete class, so every resolution builds a new
            // instance, and consumers must request SystemConfigService itself, not an interface.
            services.AddTransient<CalvaTra.Core.Modules.Configuration.SystemConfig.SystemConfigService>();
            CalvaTra.Core.Modules.Configuration.Users.ContainerExtension.AddUserServices(services);
            CalvaTra.Core.Modules.Configuration.Validation.ContainerExtension.AddValidationServices(services);
        }
    }
}
