using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.API;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    /// <summary>
    /// A feature found in the loaded assemblies with the integrations that provide it.
    /// </summary>
    public class LoadedFeature
    {
        private readonly FeatureInfo info;

        public LoadedFeature(FeatureInfo info)
        {
            this.info = info;
        }

        public IFeatureDescriptor Feature => info.Feature;

        /// <summary>
        /// The service type callers ask for; it resolves to the enabled integration.
        /// </summary>
        public Type Type => info.Type;

        public IEnumerable<IIntegrationDescriptor> Integrations => info.Integrations.Values;

        /// <summary>
        /// The integrations used while none is enabled.
        /// </summary>
        public IEnumerable<IIntegrationDescriptor> DefaultIntegrations => Integrations.Where(i => i.IsDefault);

        public FeatureConfigurationKey ConfigurationKey => new FeatureConfigurationKey(Feature.Id);

        public IIntegrationDescriptor GetIntegration(string integrationId)
        {
            return info.Integrations.TryGetValue(integrationId, out var integration) ? integration : null;
        }

        public IIntegrationDescriptor GetRequiredIntegration(string integrationId)
        {
            var integration = GetIntegration(integrationId);
            if (integration == null) IntegrationsService.ThrowIntegrationNotFound(integration);

            return integration;
        }
    }
}
