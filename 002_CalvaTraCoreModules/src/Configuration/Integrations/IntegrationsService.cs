/*
 * Tracks which integrations each feature has turned on and keeps a set of named environments for
 * each integration, each environment holding its own config object. The enabled list lives in a
 * per-feature FeatureIntegrationConfig, read and written through featureConfigurationService.
 * Environments live in one IntegrationEnvironments record per integration, read and written
 * through integrationConfigurationService. Most methods resolve the feature and integration
 * through featureProvider, load the environments record, change it in memory and save the whole
 * record back. FeatureToggleIntegrationAsync and UpdateConfigurationAsync create the record when
 * it is absent, while remove, switch, rename and add throw without it.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using CalvaTra.WebServer.Modules.Configuration.Integrations.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using JsonSerializerSettings = CalvaTra.Core.Configuration.JsonSerializerSettings;

namespace CalvaTra.Core.Modules.Configuration.Integrations
.Services
{
    public class
IntegrationsService
    {
        /// <summary>
        /// Store for the per-feature list of enabled integration ids; IntegrationEnabledAsync and
        /// FeatureToggleIntegrationAsync are its only readers here.
        /// </summary>
        private readonly FeatureConfigurationService featureConfigurationService;
        private readonly FeatureProvider featureProvider;
        private readonly IntegrationConfigurationService
integrationConfigurationService;

        public
IntegrationsService(FeatureConfigurationService featureConfigurationService, FeatureProvider featureProvider,
IntegrationConfigurationService integrationConfigurationService)
        {
            this.featureConfigurationService = featureConfigurationService;
            this.featureProvider = featureProvider;
            this.integrationConfigurationService = integrationConfigurationService;
        }
        
        /// <summary>
        /// Finds the feature through whichever loaded feature first declares this integration id,
        /// not through a feature id from the caller. It then reads that feature's config for the
        /// given company, passing companyId through even when it is null.
        /// </summary>
        public async Task<bool> IntegrationEnabledAsync(string
integrationId, string companyId = null)
        {
            LoadedFeature feature = featureProvider
                .LoadedFeatures
                .FirstOrDefault(f =>
f.Integrations.Any(i => i.Id == integrationId));
            
            // An integration id that no loaded feature declares throws here rather than reading as
            // disabled.
            if (feature == null) throw new System.Exception("Feature could not be found.");

            FeatureIntegrationConfig value = await featureConfigurationService
                .GetConfigurationValueAsync(new
FeatureConfigurationKey(feature.Feature.Id), companyId: companyId);

            // A null config, a null or empty list, or a list without the id all give false; for
            // example IntegrationIds ["a"] checked for "b" returns false.
            return !(
                value == null ||
                value.IntegrationIds == null ||
                !value.IntegrationIds.Any() ||
                !value.IntegrationIds.Contains(integrationId)
            );
        }

        /// <summary>
        /// Deletes one named environment from the integration's record and saves the whole record
        /// back as JSON.
        /// </summary>
        public async Task<Models.Integration> RemoveIntegrationEnvironmentAsync(string featureId, string
integrationId, string environment)
        {
            var integrationDescriptor = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);

            var loadedIntegration = new Models.Integration(integrationDescriptor, featureId);

            var envConfig = (IntegrationEnvironments)await integrationConfigurationService
                    .GetConfigurationValueAsync(new IntegrationConfigurationKey(featureId, integrationId,
typeof(IntegrationEnvironments)));
            
            if (envConfig == null) throw new System.Exception("Could not find valid configuration for this integration. Try disabling and re-enabling the integration.");

            // The single-environment check runs first, so with only one environment that message
            // wins even when it is also the enabled one.
            if (envConfig.Environments.Count == 1) throw new System.Exception("Cannot remove the only integration environment.");
            if (envConfig.EnabledEnvironment == environment) throw new System.Exception("You can not remove the currently enabled environment. Please switch environments, then try again.");
            
            // Removing a key that is not present returns false without throwing, so an unknown
            // name leads to the unchanged record being saved.
            envConfig.Environments.Remove(environment);
            await integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
JsonConvert.SerializeObject(envConfig, JsonSerializerSettings.Settings),
true, typeof(IntegrationEnvironments));

            // Returns the integration model rather than the remaining environments.
            return loadedIntegration;

        }

        /// <summary>
        /// Upserts one environment's config in three cases. With no record, it creates a record
        /// whose only environment is this one, and that environment becomes the enabled one. If the
        /// environment exists, only its Config is replaced. Otherwise the environment is added and
        /// EnabledEnvironment stays as it was; for example, with "default" enabled, passing
        /// "staging" adds staging and leaves default enabled.
        /// </summary>
        public async Task<Models.Integration> UpdateConfigurationAsync(string featureId, string
integrationId, string environment, object newConfiguration)
        {
            var integrationDescriptor = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);

            var loadedIntegration = new Models.Integration(integrationDescriptor, featureId);

            // The `as` cast gives null for a stored value of another type as well, so such a value
            // is handled like a missing one and replaced.
            var envConfig = await integrationConfigurationService.GetConfigurationValueAsync(loadedIntegration.ConfigurationKey, typeof(IntegrationEnvironments)) as IntegrationEnvironments;
            
            if (envConfig == null)
            {
                envConfig = new IntegrationEnvironments
                {
                    EnabledEnvironment = environment,
                    Environments = new Dictionary<string, IntegrationEnvironmentKey>
                    {
                        { environment, new IntegrationEnvironmentKey
                        {
                            Config = newConfiguration
                        }}
                    }
                };
            } else if (envConfig.Environments.Any(e => e.Key == environment))
            {
                // The environment name is used as given here, whereas
                // AddIntegrationEnvironmentAsync snake-cases its input to form the key.
                envConfig.Environments[environment].Config = newConfiguration;
            } else
            {
                envConfig.Environments.Add(environment, new IntegrationEnvironmentKey
                {
                    Config = newConfiguration
                });
            }
            
            // Saves the object itself, unlike the other writers, which pass serialized JSON with a
            // type argument.
            await integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
envConfig);

            return  loadedIntegration;
        }

        /// <summary>
        /// A missing record gives an empty IntegrationEnvironments rather than an error, so callers
        /// must handle an unset EnabledEnvironment. A stored value of another type throws.
        /// </summary>
        public async Task<IntegrationEnvironments>
GetIntegrationEnvironmentsAsync(string featureId, string integrationId)
        {
            var featureConfig = featureProvider
                .GetRequiredFeature(featureId);

            var integrationConfigData = await integrationConfigurationService
                .GetConfigurationValueAsync(new
IntegrationConfigurationKey(featureConfig.Feature.Id, integrationId,
typeof(IntegrationEnvironments)));

            if (integrationConfigData == null) return new IntegrationEnvironments();

            var envConfig = integrationConfigData as
IntegrationEnvironments;

            if (envConfig == null)
            {
                throw new System.Exception("Could not parse configuration. Have you run migrations?");
            }

            return envConfig;
        }

        /// <summary>
        /// Looks up the integration by id across all loaded features. featureId is used only to
        /// read the environments, so FeatureId in the result comes from the matched feature and not
        /// from the argument.
        /// </summary>
        public async Task<IntegrationDetails>
GetIntegrationDetailsAsync(string featureId, string integrationId)
        {
            var feature = featureProvider.LoadedFeatures.FirstOrDefault(f =>
f.Integrations.Any(c => c.Id == integrationId));

            // ThrowIntegrationNotFound always throws, so the dereferences below run only with a
            // non-null value.
            if (feature == null) ThrowIntegrationNotFound(feature);

            var integration =
feature.Integrations.FirstOrDefault(d
=> d.Id == integrationId);
            if (integration == null) ThrowIntegrationNotFound(integration);

            var env = await GetIntegrationEnvironmentsAsync(featureId, integrationId);

            return new IntegrationDetails
            {
                Id = integration.Id,
                Description = integration.Description,
                Icon = integration.Icon,
                FeatureId = feature.Feature.Id,
                IsEnabled = await IntegrationEnabledAsync(integration.Id),
                Name = integration.Name,
                DefaultEnvironment = env.EnabledEnvironment
            };
        }

        /// <summary>
        /// Sets which environment is enabled, storing the given name as it is, then saves the
        /// record.
        /// </summary>
        public async Task<IntegrationDetails> SwitchIntegrationEnvironmentAsync(string featureId, string
integrationId, string environment)
        {
            var integrationDescriptor = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);

            var loadedIntegration = new Models.Integration(integrationDescriptor, featureId);

            var envConfig = (IntegrationEnvironments)await integrationConfigurationService
                    .GetConfigurationValueAsync(new IntegrationConfigurationKey(featureId, integrationId,
typeof(IntegrationEnvironments)));

            if (envConfig == null) throw new System.Exception("Could not find valid configuration for this integration. Try disabling and re-enabling the integration.");

            envConfig.EnabledEnvironment = environment;
            
            await integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
JsonConvert.SerializeObject(envConfig, JsonSerializerSettings.Settings),
true, typeof(IntegrationEnvironments));

            // The details are read again after the save, so DefaultEnvironment shows the newly
            // enabled environment.
            return await GetIntegrationDetailsAsync(featureId, integrationId);

        }
        
        /// <summary>
        /// Changes only the display Name of an environment. Its key stays the same, so the enabled
        /// choice and other references to the key keep working.
        /// </summary>
        public async Task<IntegrationEnvironment> RenameIntegrationEnvironmentAsync(string featureId, string
integrationId, string environment, string name)
        {
            var integrationDescriptor = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);

            var loadedIntegration = new Models.Integration(integrationDescriptor, featureId);

            var envConfig = (IntegrationEnvironments)await integrationConfigurationService
                    .GetConfigurationValueAsync(new IntegrationConfigurationKey(featureId, integrationId,
typeof(IntegrationEnvironments)));

            if (envConfig == null) throw new System.Exception("Could not find valid configuration for this integration. Try disabling and re-enabling the integration.");

            // Reading an environment key that is not present through the indexer throws
            // KeyNotFoundException before anything is saved.
            envConfig.Environments[environment].Name = name;
            
            await integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
JsonConvert.SerializeObject(envConfig, JsonSerializerSettings.Settings),
true, typeof(IntegrationEnvironments));

            return new IntegrationEnvironment()
            {
                Id = environment,
                IntegrationId = integrationId,
                Name = name
            };
        }
        
        /// <summary>
        /// Adds a new environment and returns its derived id together with the display name.
        /// </summary>
        public async Task<IntegrationEnvironment> AddIntegrationEnvironmentAsync(string featureId, string
integrationId, string environment)
        {
            var integration = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);
            
            var loadedIntegration = new Models.Integration(integration, featureId);

            var envConfig = (IntegrationEnvironments)await integrationConfigurationService
                .GetConfigurationValueAsync(new IntegrationConfigurationKey(featureId, integrationId,
typeof(IntegrationEnvironments)));
            
            if (envConfig == null) throw new System.Exception("Could not find valid configuration for this integration. Try disabling and re-enabling the integration.");

            // The dictionary key is the snake-cased display name, while the name as typed is kept
            // in Name.
            var envId = environment.ToSnakeCase();

            var newEnv = new IntegrationEnvironmentKey()
            {
                Name = environment,
                Config = System.Activator.CreateInstance(integration.ConfigurationType)
            };
            
            // Add throws ArgumentException when the snake-cased key already exists. The new
            // environment is not made the enabled one.
            envConfig.Environments.Add(envId, newEnv);

            await
integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
JsonConvert.SerializeObject(envConfig, JsonSerializerSettings.Settings), true,
typeof(IntegrationEnvironments));
            
            return new IntegrationEnvironment()
            {
                Id = envId,
                IntegrationId = integrationId,
                Name = environment
            };
        }

        /// <summary>
        /// Returns null for an unknown feature. Otherwise it updates the enabled list, makes sure
        /// the integration has an environments record with a "default" entry, and returns a new
        /// Feature built from the descriptor.
        /// </summary>
        public async Task<Feature> FeatureToggleIntegrationAsync(string
featureId, string integrationId, bool enabled)
        {
            var feature = featureProvider.GetFeature(featureId);

            if (feature == null) return null;

            var featureConfig = await
featureConfigurationService.GetConfigurationValueAsync(feature.ConfigurationKey)
?? new FeatureIntegrationConfig();

            // Copies into a List so the changes below work on a private copy rather than on the
            // loaded enumerable.
            var integrationIds = featureConfig.IntegrationIds?.ToList() ?? new List<string>();

            // For a single-integration feature, any current entry is cleared first. With ["a"],
            // enabling "b" gives ["b"] and disabling "b" gives an empty list, which also turns "a"
            // off.
            if (!feature.Feature.AllowMultiple && integrationIds.Any())
            {
                integrationIds = new List<string>();
            }
            
            if (!enabled) integrationIds.Remove(integrationId);
            else if (!integrationIds.Contains(integrationId)) integrationIds.Add(integrationId);

            // An empty list is stored as null, which IntegrationEnabledAsync treats the same as
            // empty.
            featureConfig.IntegrationIds = integrationIds.Any() ? integrationIds : null;

            await
featureConfigurationService.SetConfigurationValueAsync(feature.ConfigurationKey, featureConfig);
            
            var integrationDescriptor = featureProvider
                .GetRequiredFeature(featureId)
                .GetRequiredIntegration(integrationId);

            var loadedIntegration = new Models.Integration(integrationDescriptor, featureId);

            // Every toggle, including a disable, ensures a "default" environment exists, giving it a
            // fresh config instance only when it has none. Other environments and the enabled choice are kept.
            var newConfiguration = System.Activator.CreateInstance(integrationDescriptor.ConfigurationType);

            // Read without a type argument, unlike the other readers; the `as` cast turns a value
            // of another type into null, which is then replaced.
            var envConfig = await integrationConfigurationService.GetConfigurationValueAsync(loadedIntegration.ConfigurationKey) as IntegrationEnvironments;
            
            if (envConfig == null)
            {
                envConfig = new IntegrationEnvironments
                {
                    EnabledEnvironment = "default",
                    Environments = new Dictionary<string, IntegrationEnvironmentKey>
                    {
                        { "default", new IntegrationEnvironmentKey
                        {
                            Name = "Default",
                            Config = newConfiguration
                        }}
                    }
                };
            } else if (envConfig.Environments.Any(e => e.Key == "default"))
            {
                if (envConfig.Environments["default"].Config == null)
                    envConfig.Environments["default"].Config = newConfiguration;
            } else
            {
                // A "default" environment added to an existing record gets no Name, unlike the
                // "Default" name set on a newly created record.
                envConfig.Environments.Add("default", new IntegrationEnvironmentKey
                {
                    Config = newConfiguration
                });
            }
            
            await integrationConfigurationService.SetConfigurationValueAsync(loadedIntegration.ConfigurationKey,
envConfig);

            return new Feature(feature.Feature);
        }

        /// <summary>
        /// Always throws and ignores its argument. [NotNull] lets nullable flow analysis treat the
        /// checked variable as non-null after the call.
        /// </summary>
        internal static void ThrowIntegrationNotFound([NotNull] object check)
        {
            throw new System.Exception("The specified integration could not be found.");
        }
    }
}
