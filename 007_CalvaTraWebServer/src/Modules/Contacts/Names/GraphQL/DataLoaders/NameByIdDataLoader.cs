/*
 * Batches Name lookups by id: GreenDonut gathers every key requested during one resolution pass
 * and calls LoadBatchAsync once with all of them, and ids with no matching row get no entry in the
 * result.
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

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.DataLoaders
{
    public class NameByIdDataLoader : BatchDataLoaderBase<string, Name>
    {
        public NameByIdDataLoader(
            ICompanyDbContextFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(factory, batchScheduler, options) { }

        protected override async Task<IReadOnlyDictionary<string, Name>>
            LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {


            // A fresh context comes from the factory held by the base class for each batch;
            // AsNoTracking skips change tracking since the rows are only read, and keys.Contains
            // becomes a SQL IN list.
            var names = await factory.CreateDbContext()
                .Name
                .AsNoTracking()
                .Where(n => keys.Contains(n.Id))
                .ToListAsync(cancellationToken);

            // ToDictionary would throw if two rows shared an Id.
            return names.ToDictionary(n => n.Id);
        }
    }
}
