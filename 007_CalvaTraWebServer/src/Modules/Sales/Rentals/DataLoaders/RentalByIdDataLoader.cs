/*
 * Batches rental lookups by string id. The data loader gathers the keys requested during one
 * execution, and LoadBatchAsync fetches every matching rental in a single query on a fresh
 * context.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Rentals.DataLoaders
{
    public class RentalByIdDataLoader : BatchDataLoaderBase<string, Rental>
    {
        public RentalByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Rental>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            List<Rental> rentals = await factory.CreateDbContext().Rentals.Where(r => keys.Contains(r.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
            // Ids with no row are simply absent from the dictionary. ToDictionary throws if two
            // rentals share an id.
            return rentals.ToDictionary(r => r.Id);
        }
    }
}
