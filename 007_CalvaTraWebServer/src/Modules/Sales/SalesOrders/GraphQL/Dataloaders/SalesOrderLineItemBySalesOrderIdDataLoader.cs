/*
 * Loads sales order line items for many sales orders in one query and groups them by the order's
 * Guid, so each order gets its own list.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Dataloaders
{
    public class SalesOrderLineItemBySalesOrderIdDataLoader : GroupDataLoaderBase<Guid, SalesOrderLineItemView>
    {

        public SalesOrderLineItemBySalesOrderIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<ILookup<Guid, SalesOrderLineItemView>> LoadGroupedBatchAsync(IReadOnlyList<Guid> keys, CancellationToken cancellationToken)
        {
            List<SalesOrderLineItemView> salesOrderLineItems = await factory.CreateDbContext().SalesOrderLineItemsView.Where(d => keys.Contains(d.SalesOrderId)).OrderBy(d => d.SalesOrderId).ThenBy(d => d.LineNum).ToListAsync(cancellationToken).ConfigureAwait(false);
            // An order with no lines gets an empty group.
            return salesOrderLineItems.ToLookup(d => d.SalesOrderId);
        }
    }
}
