using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services.Keys;

namespace CalvaTra.Core.Modules.Configuration.Dashboards.Services
{
    /// <summary>
    /// Stores the id of the default dashboard of a dashboard group per user group.
    /// </summary>
    public class DefaultDashboardUserGroupService : ConfigurationsServiceBase<string, DefaultDashboardUserGroupKey>
    {
        public DefaultDashboardUserGroupService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
