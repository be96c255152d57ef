/*
 * Resolves shipment ids to shipments for GraphQL, running one query per batch and returning the
 * results keyed by id.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.DataLoaders
{
    /// <summary>
    /// Loads shipments by id in one query per batch.
    /// </summary>
    public class GetShipmentByIdDataLoader : BatchDataLoaderBase<string, Shipment>
    {
        public GetShipmentByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Shipment>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // There is no AsNoTracking here, so the context tracks the loaded shipments, unlike
            // the item and purchase order loaders.
            List<Shipment> shipments = await factory.CreateDbContext().Shipments.Where(s => keys.Contains(s.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
            // An id with no shipment has no entry. Duplicate Id values among the rows would make
            // ToDictionary throw.
            return shipments.ToDictionary(s => s.Id);
        }
    }
}
