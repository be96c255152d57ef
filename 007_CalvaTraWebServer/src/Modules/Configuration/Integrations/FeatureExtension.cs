/*
 * Extends the GraphQL schema with feature and integration data that `FeatureProvider` supplies.
 * The Query type gets a name-sorted feature list, restricted to the CompanyAdmin policy. Each
 * Feature resolves its integrations, and each one is tagged with the owning feature id.
 * Integration resolvers use that id and the integration's configuration key to call batching data
 * loaders, which report enabled state and stored configuration. When nothing is stored for a
 * feature, enabled state falls back to the feature's default integrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using CalvaTra.WebServer.Modules.Configuration.Integrations.Dataloaders;
using CalvaTra.WebServer.Modules.Configuration.Integrations.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations
{
    [ExtendObjectType(typeof(Feature))]
    public class FeatureExtension
    {
        public IEnumerable<Integration> Integrations([Parent] Feature feature, [Service] FeatureProvider featureProvider)
        {
            // The feature is looked up again by id, and an unknown id gives an empty list rather
            // than an error.
            var loadedFeature = featureProvider.GetFeature(feature.Id);
            if (loadedFeature is null)
            {
                return Array.Empty<Integration>();
            }

            // Each integration is wrapped together with the feature id, because the Integration
            // resolvers below depend on `FeatureId` for their lookups.
            return loadedFeature.Integrations
                                .Select(i => new Integration(i, loadedFeature.Feature.Id))
                                .OrderBy(i => i.Name);
        }
    }

    [ExtendObjectType("Query")]
    public class FeatureQueries
    {
        [Authorize(Policy = "CompanyAdmin")]
        public IEnumerable<Feature> Features([Service] FeatureProvider featureProvider)
        {
            return featureProvider.LoadedFeatures
                                  .Select(f => new Feature(f.Feature))
                                  .OrderBy(f => f.Name);
        }
    }


    [ExtendObjectType(typeof(Integration))]
    public class IntegrationExtension
    {
        public async Task<bool> IsEnabled(
            [Parent] Integration integration,
            IntegrationEnabledDataLoader dataloader,
            [Service] FeatureProvider featureProvider)
        {
            // The data loader batches these lookups across all integrations resolved in one
            // request, and its result is read as the ids of the integrations enabled for the
            // feature.
            var integrations = await dataloader.LoadAsync(integration.FeatureId);
            var enabled = integrations?.ToList();
            // A null list and an empty list are treated the same: both mean nothing is stored, so
            // the feature defaults decide.
            if (enabled != null && enabled.Any())
            {
                return enabled.Contains(integration.Id);
            }

            var loadedFeature = featureProvider.GetFeature(integration.FeatureId);

            // With no stored choice, an integration is enabled only if it is listed in its
            // feature's `DefaultIntegrations`, and an unknown feature gives false.
            return loadedFeature != null &&
                    loadedFeature.DefaultIntegrations.Select(i => i.Id).Contains(integration.Id);
        }

        public async Task<IEnumerable<IntegrationConfigField>> Fields(
            [Parent] Integration integration,
            IntegrationConfigDataLoader dataloader)
        {
            // The loaded configuration is passed as it is, possibly null, to `Integration.Fields`,
            // which builds the field list from it.
            return integration.Fields(await dataloader.LoadAsync(integration.ConfigurationKey));
        }

        public async Task<bool> IsConfigured(
            [Parent] Integration integration,
            IntegrationConfigDataLoader dataloader,
            [Service] FeatureProvider featureProvider)
        {
            // Configuration counts as required only when the integration's configuration type
            // declares at least one public property, so a type with no properties reports
            // configured without any load.
            var configurationRequired = featureProvider.GetRequiredFeature(integration.FeatureId)
                                                       .GetRequiredIntegration(integration.Id)
                                                       .ConfigurationType.GetProperties().Length != 0;

            if (!configurationRequired) return true;

            var config = await dataloader.LoadAsync(integration.ConfigurationKey);
            // Any stored configuration counts, and its contents are not checked here.
            return config != null;
        }
    }
}
