using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services
{
    /// <summary>
    /// Stores the environments of each integration. Values are stored as object, so the type to
    /// read them back as comes from the key or the caller.
    /// </summary>
    public class IntegrationConfigurationService : ConfigurationsServiceBase<object, IntegrationConfigurationKey>
    {
        public IntegrationConfigurationService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
