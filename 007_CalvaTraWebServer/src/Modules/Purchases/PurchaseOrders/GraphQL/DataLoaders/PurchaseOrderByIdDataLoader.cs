/*
 * Batches purchase order lookups by numeric id. Each batch runs one untracked query that also
 * loads every order's Details lines, and the orders come back keyed by id. The class is also
 * exposed as IPurchaseOrderByIdDataLoader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.API.GraphQL.DataLoaders;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Purchases.PurchaseOrders.GraphQL.DataLoaders
{
    public class PurchaseOrderByIdDataLoader : BatchDataLoaderBase<long, PurchaseOrderView>, IPurchaseOrderByIdDataLoader
    {
        public PurchaseOrderByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) :
            base(factory, batchScheduler, options)
        {
        }

        /// <summary>
        /// Loads the orders of one batch with their lines; ids with no order resolve to null.
        /// </summary>
        protected override async Task<IReadOnlyDictionary<long, PurchaseOrderView>> LoadBatchAsync(IReadOnlyList<long> keys,
            CancellationToken cancellationToken)
        {
            var ctx = factory.CreateDbContext();
            // Include loads Details in the same query, so code reading an order's lines needs no
            // further query per order.
            var orders = await ctx.Set<PurchaseOrderView>().AsNoTracking()
                .Include(o => o.Details)
                .Where(o => keys.Contains(o.Id))
                .ToListAsync(cancellationToken);

            // ToDictionary throws if two orders share an Id. Keys with no row simply have no
            // entry.
            return orders.ToDictionary(o => o.Id);
        }
    }
}
