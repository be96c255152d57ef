/*
 * Maps keys to work orders whose slip numbers carry the "SO-" prefix. It fetches all requested
 * keys in one query and keys the result by the slip number without that prefix.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Dataloaders
{
    public class WorkOrderBySlipNumberDataLoader : BatchDataLoaderBase<string, WorkOrder>
    {
        public WorkOrderBySlipNumberDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, WorkOrder>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // Only slip numbers starting with "SO-" qualify, and the key is everything after the
            // first three characters. Slip "SO-1042" is returned under key "1042". Slips with any
            // other prefix are never matched.
            Dictionary<string, WorkOrder> workOrders = await factory.CreateDbContext().WorkOrder.Where(w => w.SlipNumber.StartsWith("SO-") && keys.Contains(w.SlipNumber.Substring(3))).ToDictionaryAsync(w => w.SlipNumber.Substring(3, w.SlipNumber.Length - 3), cancellationToken).ConfigureAwait(false);
            return workOrders;
        }
    }
}
