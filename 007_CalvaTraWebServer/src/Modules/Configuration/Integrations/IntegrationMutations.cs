/*
 * Adds admin-only GraphQL mutations for editing integrations: updating an environment's
 * configuration, toggling an integration on a feature, and adding, removing, renaming or switching
 * its environments. Every resolver is gated by the CompanyAdmin policy and hands its arguments
 * straight to IntegrationsService, returning whatever that service returns; only IntegrationUpdate
 * does work of its own, turning the config argument from JSON text into an object first.
 */
using System.Threading.Tasks;
using CalvaTra.API;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using CalvaTra.WebServer.Modules.Configuration.Integrations.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Newtonsoft.Json;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations {
    [ExtendObjectType("Mutation")]
    public class IntegrationMutations {


        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for a Admin to Update configuration on a Integration
        public async Task<Integration> IntegrationUpdate(string featureId,
            string integrationId,
            string config,
            string environment,
            [Service] IntegrationsService integrationsService) {

            // The non-generic Newtonsoft call accepts any valid JSON and builds a token tree
            // rather than a typed model; malformed text makes it throw before the null check, and
            // the literal null passes parsing but returns null.
            var cObj = JsonConvert.DeserializeObject(config);

            // A null parse result is turned into a GraphQL error here so the service is never
            // called with a missing configuration.
            if (cObj == null) {
                throw new System.Exception("Could not parse new configuration.");
            }

            // The parsed object is passed on together with the feature, integration and
            // environment ids; the returned Integration is the mutation's result.
            var value = await integrationsService.UpdateConfigurationAsync(featureId, integrationId, environment, cObj);

            return value;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for a Admin to Enable/Disable a Integration
        public async Task<Feature> FeatureToggleIntegration(string featureId,
            string integrationId,
            bool enabled,
            [Service] IntegrationsService integrationService
        ) {
            // Toggle Integration on Service
            var result = await integrationService.FeatureToggleIntegrationAsync(featureId, integrationId, enabled);
            return result;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for adding a IntegrationEnvironment to a Integration
        public async Task<IntegrationEnvironment> AddIntegrationEnvironment(string featureId,
            string integrationId,
            string environment,
            [Service] IntegrationsService integrationsService) {
            // Returns the new environment itself rather than the parent integration, while
            // RemoveIntegrationEnvironment returns the Integration.
            var result = await integrationsService.AddIntegrationEnvironmentAsync(featureId, integrationId, environment);
            return result;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for removing a IntegrationEnvironment from a Integration
        public async Task<Integration> RemoveIntegrationEnvironment(string featureId,
            string integrationId,
            string environment,
            [Service] IntegrationsService integrationsService) {
            var value = await integrationsService.RemoveIntegrationEnvironmentAsync(featureId, integrationId, environment);

            return value;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for renaming a IntegrationEnvironment from a Integration
        public async Task<IntegrationEnvironment> RenameIntegrationEnvironment(string featureId,
            string integrationId,
            string environment,
            string name,
            [Service] IntegrationsService integrationsService) {
            var value = await integrationsService.RenameIntegrationEnvironmentAsync(featureId, integrationId, environment, name);

            return value;
        }

        [Authorize(Policy = CorePolicies.CompanyAdmin)]
        // Mutation for switching environments for a Integration
        public async Task<IntegrationDetails> SwitchIntegrationEnvironment(string featureId,
            string integrationId,
            string environment,
            [Service] IntegrationsService integrationsService) {
            // Unlike the other environment mutations, switching returns IntegrationDetails, the
            // same shape the IntegrationDetails query serves to the admin GUI.
            var value = await integrationsService.SwitchIntegrationEnvironmentAsync(featureId, integrationId, environment);

            return value;
        }
    }
}
