/*
 * Binds the configuration base to FeatureIntegrationConfig values under FeatureConfigurationKey
 * keys. Storage comes from the base, built on the given company database context factory, and the
 * container reads enabled integration ids here.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services
{
    /// <summary>
    /// Stores which integrations are enabled for each feature.
    /// </summary>
    public class FeatureConfigurationService : ConfigurationsServiceBase<FeatureIntegrationConfig, FeatureConfigurationKey>
    {
        public FeatureConfigurationService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
