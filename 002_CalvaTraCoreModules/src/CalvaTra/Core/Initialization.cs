/*
 * Sets up the core layer for the host: it registers core and module services in the DI container,
 * adds the core configuration sources, and loads the migrations assembly on demand. The only
 * shared state is the static flag that EnsureMigrationsLoaded reads and sets, which makes every
 * call after the first successful load do nothing.
 */
using System.IO;
using System.Reflection;
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Authorization.Requirements;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Configuration.HangFire;
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Authorization;
using CalvaTra.Core.Configuration.Database.AppConfiguration;
using CalvaTra.Core.Configuration.Telerik;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Modules;
using CalvaTra.Core.Modules.Configuration;
using CalvaTra.Core.Configuration.Database;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SolidMapper;

namespace CalvaTra.Core
{
    public static class Initialization
    {
        private static bool _migrationsLoaded;

        public static void AddCoreServices(this IServiceCollection services, IConfiguration configuration)
        {
            // One Hangfire setup: the one whose activator binds jobs to their company.
            services.ConfigureHangfire(configuration);

            // Register solid mapper
            services.AddSolidMapper(typeof(Initialization).Assembly);

            services.AddDatabaseServices(configuration);
            // The session is registered once as a concrete scoped type, and both interfaces
            // resolve to it, so within one scope all three share the same instance.
            services.AddScoped<ABCSession>();
            services.AddScoped<IABCSession>(s => s.GetRequiredService<ABCSession>());
            services.AddScoped<IABCConfigurableSession>(s => s.GetRequiredService<ABCSession>());
            services.AddScoped<ScopeConfigurationService>();
            services.AddScoped<EventBus>();
            services.AddEventHandlers();
            services.AddScoped<IAuthorizationHandler, RecordRequirementHandler>();

            services.AddConfigurationServices(configuration);
            services.AddModuleServices(configuration);

            // Transient, so each resolve creates a new instance.
            services.AddTransient<SevenFourtyTwoService>();
        }

        public static IConfigurationBuilder AddCoreConfiguration(this IConfigurationBuilder builder)
        {
            // Later configuration sources override earlier ones for the same key, so Telerik
            // values win over database values, and both win over sources added before this call.
            return builder
                .AddDbConfiguration()
                .Add(new TelerikConfigurationSource());
        }

        public static void EnsureMigrationsLoaded()
        {
            if (_migrationsLoaded)
            {
                return;
            }

            // The DLL is looked for next to the executing assembly. For example, /app/bin/Core.dll
            // gives /app/bin/DataMigrations.dll.
            var currentPath = Assembly.GetExecutingAssembly().Location;
            var currentDir = Directory.GetParent(currentPath).FullName + Path.DirectorySeparatorChar;
            var migrationsDll = $"{currentDir}DataMigrations.dll";

            Assembly.LoadFrom(migrationsDll);
            // The flag is set only after LoadFrom returns, so if the load throws, the next call
            // tries again.
            _migrationsLoaded = true;
        }
    }
}
