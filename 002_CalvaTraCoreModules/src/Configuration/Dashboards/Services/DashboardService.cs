using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services.Keys;
using CalvaTra.DataModels.Dashboards;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Dashboards.Services
{
    /// <summary>
    /// The dashboards of the session's company. A user may see a dashboard that names the user
    /// or that is linked to a user group the user is a member of.
    /// </summary>
    public class DashboardService
    {
        private readonly ICompanyDbContextFactory factory;
        private readonly DefaultDashboardUserGroupService defaultDashboardUserGroupService;

        public DashboardService(ICompanyDbContextFactory factory, DefaultDashboardUserGroupService defaultDashboardUserGroupService)
        {
            this.factory = factory;
            this.defaultDashboardUserGroupService = defaultDashboardUserGroupService;
        }

        /// <summary>
        /// The ids of the dashboard groups that hold at least one dashboard.
        /// </summary>
        public async Task<List<string>> GetDashboardGroups()
        {
            await using var context = factory.CreateDbContext();
            return await context.Dashboards.AsNoTracking()
                .Where(d => d.GroupId != null)
                .Select(d => d.GroupId)
                .Distinct()
                .ToListAsync();
        }

        public async Task<List<Dashboard>> GetAllowedDashboards(string userId, string groupId)
        {
            await using var context = factory.CreateDbContext();
            var userGroupIds = await GetUserGroupIds(context, userId);
            var dashboards = await context.Dashboards.AsNoTracking().Where(d => d.GroupId == groupId).ToListAsync();
            var dashboardIds = dashboards.Select(d => d.Id).ToList();
            var linkedDashboardIds = await context.DashboardUserGroups.AsNoTracking()
                .Where(l => dashboardIds.Contains(l.DashboardId) && userGroupIds.Contains(l.UserGroupId))
                .Select(l => l.DashboardId)
                .ToListAsync();

            return dashboards
                .Where(d => (d.Users?.Contains(userId) ?? false) || linkedDashboardIds.Contains(d.Id))
                .ToList();
        }

        /// <summary>
        /// The default dashboard of the group for the user: the default set for one of the user's
        /// groups, otherwise the first dashboard of the group the user may see; null when the user
        /// may see none.
        /// </summary>
        public async Task<string> GetDefaultDashboardId(string groupId, string userId)
        {
            var allowed = await GetAllowedDashboards(userId, groupId);

            List<string> userGroupIds;
            await using (var context = factory.CreateDbContext())
            {
                userGroupIds = await GetUserGroupIds(context, userId);
            }

            var defaults = await defaultDashboardUserGroupService.GetConfigurationValuesAsync(
                userGroupIds.Select(id => new DefaultDashboardUserGroupKey(groupId, id)).ToList());

            return defaults.Values.FirstOrDefault(id => allowed.Any(d => d.Id == id))
                   ?? allowed.FirstOrDefault()?.Id;
        }

        public async Task<IEnumerable<Dashboard>> GetDashboardsForUserGroup(string userGroupId, string companyId)
        {
            await using var context = string.IsNullOrEmpty(companyId)
                ? factory.CreateDbContext()
                : factory.CreateDbContextFromCompanyId(companyId);
            return await context.DashboardUserGroups.AsNoTracking()
                .Where(l => l.UserGroupId == userGroupId)
                .Select(l => l.Dashboard)
                .ToListAsync();
        }

        private static async Task<List<string>> GetUserGroupIds(CompanyDbContext context, string userId)
        {
            return (await context.UserGroups.AsNoTracking().ToListAsync())
                .Where(g => g.Members?.Contains(userId) ?? false)
                .Select(g => g.Id)
                .ToList();
        }
    }
}
