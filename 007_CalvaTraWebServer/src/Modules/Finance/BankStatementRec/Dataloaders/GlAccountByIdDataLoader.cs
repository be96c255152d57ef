/*
 * Batches GL account lookups by numeric id for GreenDonut. All keys requested in one resolver pass
 * reach LoadBatchAsync together and are fetched in one query through a new context from the
 * factory given to the base constructor.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Accounts;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Finance.BankStatementRec.Dataloaders
{
    public class GlAccountByIdDataLoader
        : BatchDataLoaderBase<long, GlAccount>
    {
        public GlAccountByIdDataLoader(
            ICompanyDbContextFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = default)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<long, GlAccount>> LoadBatchAsync(
            IReadOnlyList<long> keys,
            CancellationToken cancellationToken)
        {
            // keys.Contains becomes an SQL IN list. Ids with no row are left out of the
            // dictionary, so those loads resolve to null, and a duplicate Id would make
            // ToDictionaryAsync throw.
            Dictionary<long, GlAccount> result = await factory.CreateDbContext().GlAccount
                .Where(a => keys.Contains(a.Id))
                .ToDictionaryAsync(a => a.Id, cancellationToken);

            return result;
        }
    }
}
