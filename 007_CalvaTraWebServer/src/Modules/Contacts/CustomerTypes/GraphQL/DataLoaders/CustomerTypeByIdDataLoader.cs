/*
 * Batch-loads customer types by their string Id for GraphQL resolvers. The base loader gathers the
 * keys requested within one batch and calls LoadBatchAsync once with all of them, so the batch is
 * answered with a single database query.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.CustomerTypes.GraphQL.DataLoaders
{
    public class CustomerTypeByIdDataLoader : BatchDataLoaderBase<string, CustomerType>
    {
        public CustomerTypeByIdDataLoader(
            ICompanyDbContextFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions options = null)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, CustomerType>> LoadBatchAsync(
            IReadOnlyList<string> keys,
            CancellationToken cancellationToken)
        {
            // The key list becomes one SQL IN filter, and rows are read without change tracking. A
            // key with no matching row gets no entry in the returned dictionary.
            var result = await this.factory.CreateDbContext()
                .CustomerType.AsNoTracking()
                .Where(t => keys.Contains(t.Id))
                .ToListAsync(cancellationToken);

            return result.ToDictionary(t => t.Id);
        }
    }

}
