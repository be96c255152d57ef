/*
 * Loads vendors by id in batches. Ids requested while a GraphQL request runs are collected and
 * fetched with one untracked query, using a context from the inherited company DbContext factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Vendors.GraphQL.DataLoaders
{
    public class VendorByIdDataLoader : BatchDataLoaderBase<string, Vendor>
    {
        public VendorByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null) :
            base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Vendor>> LoadBatchAsync(IReadOnlyList<string> keys,
            CancellationToken cancellationToken)
        {
            var ctx = factory.CreateDbContext();
            var vendors = await ctx.Vendor.AsNoTracking().Where(v => keys.Contains(v.Id)).ToListAsync(cancellationToken);

            // An id with no matching vendor is simply absent from the dictionary; ToDictionary
            // throws if two rows share an Id.
            return vendors.ToDictionary(v => v.Id);
        }
    }
}
