/*
 * Batches lookups of dashboard-to-user-group link rows by dashboard id, so that many GraphQL
 * resolutions share one database query. LoadGroupedBatchAsync reads every link row whose
 * DashboardId is among the batch keys and groups those rows by that id.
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
    public class DashboardUserGroupByDashboardIdDataLoader : GroupDataLoaderBase<string, DM.Dashboards.DashboardUserGroup>
    {
        public DashboardUserGroupByDashboardIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<ILookup<string, DM.Dashboards.DashboardUserGroup>> LoadGroupedBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // AsNoTracking keeps the change tracker out of a query whose results are only read,
            // and keys.Contains is turned into an IN filter on DashboardId.
            List<DM.Dashboards.DashboardUserGroup> items = await factory.CreateDbContext().DashboardUserGroups.AsNoTracking()
                .Where(dug => keys.Contains(dug.DashboardId))
                .ToListAsync(cancellationToken);

            // A key with no matching rows reads back from the lookup as an empty sequence, not as
            // a missing entry.
            return items.ToLookup(dug => dug.DashboardId);
        }
    }
}
