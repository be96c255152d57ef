/*
 * Registers the document generation services with the DI container. The three configuration
 * services are scoped. A single DocumentGeneratorProvider is built now, enumerated while
 * registering and kept as a singleton. For each generator it registers the implementation under
 * its interface and, when the generator declares a configuration type, a factory that resolves
 * that type. The services listed by DocumentGeneratorServiceProvider are registered the same way,
 * and the locator is added last.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.DocumentGenerationAttributes;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration
{
    internal static class ContainerExtension
    {
        internal static void AddDocumentGenerationServices(this IServiceCollection services)
        {
            services.AddScoped<DocumentGeneratorConfigurationService>();
            services.AddScoped<DocumentGeneratorEnabledConfigService>();
            services.AddScoped<DocumentGeneratorInfoService>();

            // The provider is built here, not left to the container, because its generators must
            // be enumerated during registration; the same instance is then shared as a singleton.
            var generatorProvider = new DocumentGeneratorProvider();
            services.AddSingleton(generatorProvider);

            foreach (var info in generatorProvider)
            {
                if (info.attribute.ConfigurationType != null)
                {
                    // The factory runs once per scope and reads the stored configuration. When
                    // nothing is stored it falls back to Activator.CreateInstance, so a
                    // configuration type needs a public parameterless constructor.
                    services.AddScoped(info.attribute.ConfigurationType, c =>
                    {
                        var configService = c.GetRequiredService<DocumentGeneratorConfigurationService>();
                        var configKey = (info.ConfigurationKey);
                        var configValue = configService.GetConfigurationValue(configKey, configKey.Type, null) ??
                                          Activator.CreateInstance(info.attribute.ConfigurationType);

                        return configValue;
                    });
                }

                services.AddScoped(info.interfaceType, info.documentGenerator);
            }

            var serviceProvider = new DocumentGeneratorServiceProvider();
            services.AddSingleton(serviceProvider);
            
            foreach (var service in serviceProvider)
            {
                services.AddScoped(service.Value.Service);
            }

            services.AddSingleton<IDocumentGeneratorLocator, DocumentGeneratorLocator>();
        }
    }
}
