/*
 * Adds resolver fields to the GraphQL UserGroup type. Authorizations fetches the group's policies
 * for the company taken from the current HTTP request. Dashboards lists the dashboards assigned to
 * the group for the session's company. DefaultDashboardIds looks up, for each dashboard group, the
 * dashboard configured as this user group's default, and the record at the end shapes that result.
 */
using CalvaTra.Core.Modules.Configuration.Configuration;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services.Keys;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.DataModels.Dashboards;
using CalvaTra.DataModels.Users;
using CalvaTra.WebServer.Lib.Extensions;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Users.Extensions
{
    [ExtendObjectType(typeof(UserGroup))]
    public class UserGroupExtension
    {
        public async Task<List<CompanyAuthorizationPolicy>> Authorizations(
            [Parent] UserGroup group,
            [Service] GroupAuthorizationService groupAuthorizationService,
            [Service] IHttpContextAccessor accessor)
        {
            var authorizations = await groupAuthorizationService.GroupPoliciesAsync(
                group.Id,
                accessor.HttpContext.Request.GetCompanyId());
            return authorizations;
        }

        public Task<IEnumerable<Dashboard>> Dashboards([Parent] UserGroup group, 
            [Service] DashboardService dashboardService, [Service] IABCSession session)
        {
            return dashboardService.GetDashboardsForUserGroup(group.Id, session.CompanyId);
        }

        public async Task<IEnumerable<UserGroupDefaultDashboard>> DefaultDashboardIds([Parent] UserGroup group,
            [Service] IABCSession session, [Service] DefaultDashboardUserGroupService configService,
            [Service] DashboardService dashboardService)
        {
            var dashboardGroups = await dashboardService.GetDashboardGroups();

            // Builds one key per dashboard group paired with this user group, so a single
            // configuration read covers every dashboard group.
            var keys = dashboardGroups.Select(g =>
                new DefaultDashboardUserGroupKey(g, group.Id)).ToList();

            var data = await configService.GetConfigurationValuesAsync(keys);

            // Dashboard groups with no default configured are left out, so the result can be
            // shorter than the list of dashboard groups.
            return data.Where(d => d.Value != null)
                .Select(d => new UserGroupDefaultDashboard(d.Key.Key, d.Value));
        }

        public record UserGroupDefaultDashboard([GraphQLDescription("Dashboard group Id")]string GroupId, string DashboardId);
    }
}
