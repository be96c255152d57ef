/*
 * Batches zip code lookups by string id for GreenDonut. Keys requested during one resolver pass
 * arrive together in LoadBatchAsync, which fetches all matching rows in a single query using a new
 * context from the factory given to the base constructor.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.DataLoaders
{
    public class ZipCodeByIdDataLoader
        : BatchDataLoaderBase<string, ZipCode>
    {
        public ZipCodeByIdDataLoader(
            ICompanyDbContextFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = default)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, ZipCode>> LoadBatchAsync(
            IReadOnlyList<string> keys,
            CancellationToken cancellationToken)
        {
            // keys.Contains translates to an SQL IN list, so three requested ids cost one round
            // trip.
            var result = await factory.CreateDbContext().ZipCode
                .AsNoTracking()
                .Where(z => keys.Contains(z.Id))
                .ToListAsync(cancellationToken);

            // Ids with no row are absent from the dictionary, so the loader yields null for them;
            // ToDictionary throws if two rows share an Id.
            return result.ToDictionary(z => z.Id);
        }
    }
}
