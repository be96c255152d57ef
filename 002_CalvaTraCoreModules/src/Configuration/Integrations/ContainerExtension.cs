using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.API;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonSerializerSettings = CalvaTra.Core.Configuration.JsonSerializerSettings;

namespace CalvaTra.Core.Modules.Configuration.Integrations
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Registers the integration administration and, for every loaded feature, its integrations:
        /// each integration and its configuration type are scoped, the configuration being read from
        /// the enabled environment of the scope's company (a new instance while none is stored), and
        /// the feature's service interface resolves to the first enabled integration, or to the
        /// feature's default integration while none is enabled.
        /// </summary>
        internal static void AddIntegrationServices(this IServiceCollection services)
        {
            var featureProvider = new FeatureProvider();
            services.AddSingleton(featureProvider);

            services.AddScoped<FeatureConfigurationService>();
            services.AddScoped<IntegrationConfigurationService>();
            services.AddScoped<IntegrationsService>();
            services.AddScoped<IntegrationConfigurationFactory>();

            foreach (var feature in featureProvider.LoadedFeatures)
            {
                foreach (var integration in feature.Integrations)
                {
                    integration.Startup?.Invoke(services);
                    services.AddScoped(integration.Type);

                    // An integration without settings names string or object as its configuration
                    // type: such a type is no configuration to register, and as a service it would
                    // turn every argument of that type into an injected one.
                    if (integration.ConfigurationType.Assembly == typeof(object).Assembly)
                        continue;

                    var configurationKey = new Integration(integration, feature.Feature.Id).ConfigurationKey;
                    services.AddScoped(integration.ConfigurationType, c =>
                    {
                        var environments = c.GetRequiredService<IntegrationConfigurationService>()
                            .GetConfigurationValue(configurationKey) as IntegrationEnvironments;
                        var configuration = environments?.EnabledEnvironment != null &&
                                            environments.Environments.TryGetValue(environments.EnabledEnvironment, out var environment)
                            ? environment.Config
                            : null;

                        return configuration switch
                        {
                            null => Activator.CreateInstance(integration.ConfigurationType),
                            JToken token => token.ToObject(integration.ConfigurationType, JsonSerializer.Create(JsonSerializerSettings.Settings)),
                            _ => configuration
                        };
                    });
                }

                if (!feature.Type.IsInterface)
                    continue;

                services.AddScoped(feature.Type, c =>
                {
                    var enabledIds = c.GetRequiredService<FeatureConfigurationService>()
                        .GetConfigurationValue(feature.ConfigurationKey)?.IntegrationIds;
                    var integration = enabledIds?.Select(feature.GetIntegration).FirstOrDefault(i => i != null) ??
                                      feature.DefaultIntegrations.FirstOrDefault();

                    return integration == null ? null : c.GetRequiredService(integration.Type);
                });

                // A feature that allows several integrations gives all of its enabled ones (or its
                // defaults) to callers that ask for an enumerable of its service type.
                if (!feature.Feature.AllowMultiple)
                    continue;

                services.AddScoped(typeof(IEnumerable<>).MakeGenericType(feature.Type), c =>
                {
                    var enabledIds = c.GetRequiredService<FeatureConfigurationService>()
                        .GetConfigurationValue(feature.ConfigurationKey)?.IntegrationIds;
                    var integrations = enabledIds?.Select(feature.GetIntegration).Where(i => i != null).ToList();
                    var instances = (integrations?.Any() == true ? integrations : feature.DefaultIntegrations)
                        .Select(i => c.GetRequiredService(i.Type))
                        .ToArray();

                    var array = Array.CreateInstance(feature.Type, instances.Length);
                    instances.CopyTo(array, 0);
                    return array;
                });
            }
        }
    }
}
