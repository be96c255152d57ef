/*
 * Adds two fields to the Group GraphQL type whose answers depend on the caller. Each resolver
 * takes the current user from the HTTP context, turns it into a user id through UserManager, and
 * passes that id with the group's id to DashboardService.
 */
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services;
using CalvaTra.WebServer.Configuration;
using CalvaTra.WebServer.Modules.Configuration.Dashboards.Dataloaders;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using System.Collections.Generic;
using System.Threading.Tasks;
using DM = CalvaTra.DataModels;
namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Extensions
{
    [ExtendObjectType(typeof(Group))]
    public class DashboardGroupExtension
    {
        [GraphQLDescription("Default dashboard for the current user.")]
        public async Task<string> DefaultDashboardId([Parent] Group group, [Service] DashboardService dashboardService,
            [Service] UserManager<User> userManager, [Service] IHttpContextAccessor accessor)
        {
            // Group id comes first and user id second here, the reverse of the order in the
            // Dashboards resolver below.
            return await dashboardService.GetDefaultDashboardId(group.Id, userManager.GetUserId(accessor.GetUser()));
        }

        [GraphQLDescription("Other dashboards in the same group which are accessible to the user.")]
        public Task<List<DM.Dashboards.Dashboard>> Dashboards([Parent] Group group, [Service] DashboardService dashboardService,
            [Service] UserManager<User> userManager, [Service] IHttpContextAccessor accessor)
        {
            // The service task is returned directly rather than awaited, and its arguments are
            // user id first, then group id.
            return dashboardService.GetAllowedDashboards(userManager.GetUserId(accessor.GetUser()), group.Id);
        }
    }
}
