/*
 * Adds admin-only GraphQL queries that read an integration, its configuration fields for one
 * environment, its list of environments and its details. FeatureProvider supplies the feature and
 * integration definitions, while IntegrationConfigurationService and IntegrationsService supply
 * the stored per-environment configuration.
 */
using CalvaTra.API;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.WebServer.Modules.Configuration.Integrations.Models;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations {
    [ExtendObjectType("Query")]
    public class IntegrationQueries {
        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        public Integration? Integration(string featureId, string integrationId, [Service] FeatureProvider featureProvider) {
            var loaded = featureProvider.GetFeature(featureId);
            // The null-conditional chain lets an unknown feature or an unknown integration both
            // end in a null result instead of an error.
            var integration = loaded?.GetIntegration(integrationId);
            if (integration != null) {
                return new Integration(integration, featureId);
            }
            return null;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        public async Task<IEnumerable<IntegrationConfigField>> IntegrationFields([Service] FeatureProvider featureProvider, [Service] IntegrationConfigurationService configurationService, string featureId, string integrationId, string environment) {
            var feature = featureProvider.GetRequiredFeature(featureId);
            var integration = feature.GetRequiredIntegration(integrationId);
            
            // The configuration key combines the feature id, the integration id and the
            // IntegrationEnvironments type, so the value holding all environments of this
            // integration is read in one call.
            var result = await configurationService.GetConfigurationValueAsync(new Core.Modules.Configuration.Integrations.Services.ConfigurationKeys.IntegrationConfigurationKey(feature.Feature.Id, integrationId, typeof(IntegrationEnvironments)));
            // The as cast makes a missing value and a value of another type both end in null,
            // which the check below turns into an error.
            var integrationEnvironments = result as IntegrationEnvironments;
            
            if (integrationEnvironments == null) {
                throw new Exception("Could not find a valid configuration for this integration.");
            }

            // Fields are built from the Config of the environment whose key equals the environment
            // argument.
            return new Integration(
                integration,
                feature.Feature.Id
            ).Fields(integrationEnvironments.Environments.FirstOrDefault(e => e.Key == environment).Value.Config);
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        public async Task<List<IntegrationEnvironment>> IntegrationEnvironments([Service] IntegrationsService integrationsService, string featureId, string integrationId) {
            var environments = await integrationsService.GetIntegrationEnvironmentsAsync(featureId, integrationId);

            // Each dictionary entry becomes one IntegrationEnvironment: the entry key is its Id,
            // the stored name its Name, and the integrationId argument is copied onto every item.
            return environments.Environments.Select(e => new IntegrationEnvironment() {
                Id = e.Key,
                Name = e.Value.Name,
                IntegrationId = integrationId
            }).ToList();
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Query for getting details such as if its enabled and the details about one Integration for use in the Admin GUI
        public async Task<IntegrationDetails> IntegrationDetails([Service] IntegrationsService integrationsService, string integrationId, string featureId) {
            var value = await integrationsService.GetIntegrationDetailsAsync(featureId, integrationId);

            return value;
        }
    }
}
