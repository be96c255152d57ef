/*
 * Resolves the user groups assigned to each dashboard in one batched query. It reads the link rows
 * for all requested dashboard ids, loads each row's UserGroup through Include, and then keys the
 * groups by dashboard id.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DM = CalvaTra.DataModels;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Dataloaders
{
    public class UserGroupByDashboardIdDataLoader : GroupDataLoaderBase<string, DM.Users.UserGroup>
    {
        public UserGroupByDashboardIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<ILookup<string, DM.Users.UserGroup>> LoadGroupedBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // Without the Include, UserGroup would not be loaded and the lookup below would hold
            // only nulls.
            List<DM.Dashboards.DashboardUserGroup> items = await factory.CreateDbContext().DashboardUserGroups.AsNoTracking()
                .Where(ugd => keys.Contains(ugd.DashboardId))
                .Include(ugd => ugd.UserGroup)
                .ToListAsync(cancellationToken);

            // The lookup is keyed by the link row's DashboardId but holds only the UserGroup, so a
            // dashboard linked to two groups yields both groups.
            return items.ToLookup(dug => dug.DashboardId, dug => dug.UserGroup);
        }
    }
}
