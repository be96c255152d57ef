using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Search.Configuration
{
    /// <summary>
    /// Stores the indexed fields of each entity per company.
    /// </summary>
    public class SearchIndexConfigurationService : ConfigurationsServiceBase<SearchConfig, SearchIndexConfigKey>
    {
        public SearchIndexConfigurationService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
