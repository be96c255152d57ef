/*
 * A dashboard lists its users by id in Users, and DashboardUserGroup links one dashboard to one
 * user group, holding each side as an id plus an object.
 */
using CalvaTra.DataModels.Users;

namespace CalvaTra.DataModels.Dashboards
{
    public class Dashboard
    {
        public string? Id { get; set; }
        public string? GroupId { get; set; }
        public string[]? Users { get; set; }
    }

    public class DashboardUserGroup
    {
        public string? DashboardId { get; set; }
        public Dashboard? Dashboard { get; set; }
        public string? UserGroupId { get; set; }
        public UserGroup? UserGroup { get; set; }
    }
}
