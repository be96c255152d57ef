/*
 * Resolves customers by id for GraphQL: the ids asked for in one batch are read with a single
 * query through the company database factory inherited from BatchDataLoaderBase.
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

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.DataLoaders
{
    /// <summary>
    /// Loads customers by id in one query per batch.
    /// </summary>
    public class CustomerByIdDataLoader : BatchDataLoaderBase<string, Customer>
    {
        public CustomerByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Customer>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // One query with the whole key list covers the batch, and AsNoTracking leaves the
            // customers detached because they are only read.
            List<Customer> customers = await factory.CreateDbContext().Customer.AsNoTracking().Where(c => keys.Contains(c.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
            // Ids that match no customer are absent from the dictionary.
            return customers.ToDictionary(c => c.Id);
        }
    }
}
