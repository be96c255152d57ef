using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.WorkOrders.GraphQL.Dataloaders
{
    /// <summary>
    /// Loads work orders by id in one query per batch.
    /// </summary>
    public class WorkOrderByIdDataLoader : BatchDataLoaderBase<long, WorkOrder>
    {
        public WorkOrderByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        /// <summary>
        /// One query with the batch's keys in an IN list. An id with no work order is left out of
        /// the dictionary, so its load gives no value.
        /// </summary>
        protected override async Task<IReadOnlyDictionary<long, WorkOrder>> LoadBatchAsync(IReadOnlyList<long> keys, CancellationToken cancellationToken)
        {
            List<WorkOrder> workOrders = await factory.CreateDbContext().WorkOrder.Where(w => keys.Contains(w.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
            return workOrders.ToDictionary(w => w.Id);
        }
    }
}
