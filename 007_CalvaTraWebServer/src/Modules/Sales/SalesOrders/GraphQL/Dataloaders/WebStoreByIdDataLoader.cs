/*
 * Batches web store lookups by Guid. All requested ids are fetched in one query and returned keyed
 * by store id.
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
    public class WebStoreByIdDataLoader : BatchDataLoaderBase<Guid, WebStore>
    {
        public WebStoreByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<Guid, WebStore>> LoadBatchAsync(IReadOnlyList<Guid> keys, CancellationToken cancellationToken)
        {
            // ToDictionaryAsync builds the dictionary as the query runs. Ids with no matching
            // store are absent from the result.
            Dictionary<Guid, WebStore> webStores = await factory.CreateDbContext().WebStores.Where(w => keys.Contains(w.Id)).ToDictionaryAsync(w => w.Id, cancellationToken).ConfigureAwait(false);
            return webStores;
        }
    }
}
