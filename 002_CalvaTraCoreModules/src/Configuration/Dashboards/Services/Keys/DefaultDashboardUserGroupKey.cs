using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Dashboards.Services.Keys
{
    /// <summary>
    /// The default dashboard of a dashboard group for the members of a user group: Key is the
    /// dashboard group, Id the user group.
    /// </summary>
    public class DefaultDashboardUserGroupKey : BaseEquatableConfigKey
    {
        private readonly string groupId;

        public DefaultDashboardUserGroupKey(string groupId, string userGroupId)
        {
            this.groupId = groupId;
            Id = userGroupId;
        }

        public override string Module => "dashboards";
        public override string Namespace => "default_user_group";
        public override string Key => groupId;
    }
}
