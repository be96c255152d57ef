/*
 * Batches lookups of which integration ids are enabled for a feature, turning the requested
 * strings into FeatureConfigurationKey objects and reading them through one
 * FeatureConfigurationService call per batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GreenDonut;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations.Dataloaders {
    public class IntegrationEnabledDataLoader : BatchDataLoader<string, IEnumerable<string>> {
        private readonly FeatureConfigurationService featureConfigurationService;

        public IntegrationEnabledDataLoader(
            FeatureConfigurationService featureConfigurationService,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(batchScheduler, options) {
                this.featureConfigurationService = featureConfigurationService;
        }

        protected override async Task<IReadOnlyDictionary<string, IEnumerable<string>?>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken) {
            var loadingKeys = keys.Select(k => new FeatureConfigurationKey(k)).ToList();
            var configs = await featureConfigurationService.GetConfigurationValuesAsync(loadingKeys);

            // Results are re-keyed by each returned key's Namespace, which must equal the
            // requested string for callers to find their entry; a null configuration yields a null
            // id list, and two entries sharing a Namespace make ToDictionary throw.
            return configs.ToDictionary(d => d.Key.Namespace, d => d.Value?.IntegrationIds);
        }
    }
}
