/*
 * Batches GraphQL requests for integration configuration values so that every key asked for in one
 * batch is read through a single IntegrationConfigurationService call.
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
    public class IntegrationConfigDataLoader : BatchDataLoader<IntegrationConfigurationKey, object> {
        private readonly IntegrationConfigurationService configurationService;

        public IntegrationConfigDataLoader(
            IntegrationConfigurationService integrationConfigurationService,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(batchScheduler, options) {
                configurationService = integrationConfigurationService;
        }

        /// <summary>
        /// The service's dictionary is returned as is, so each requested key resolves to whatever
        /// value the service stored under that key, which may be null.
        /// </summary>
        protected override async Task<IReadOnlyDictionary<IntegrationConfigurationKey, object?>> LoadBatchAsync(IReadOnlyList<IntegrationConfigurationKey> keys, CancellationToken cancellationToken) {
            return await configurationService.GetConfigurationValuesAsync(keys.ToList());
        }
    }
}
