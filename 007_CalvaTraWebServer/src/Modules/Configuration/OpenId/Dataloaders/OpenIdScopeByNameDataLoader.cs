/*
 * Batches lookups of OpenIddict scopes by name: each batch of requested names becomes one query on
 * a new ApplicationDbContext, and the rows come back keyed by name so the loader can answer each
 * caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Dataloaders
{
    /// <summary>
    /// OpenID scopes by their name, as an application's permissions name them.
    /// </summary>
    public class OpenIdScopeByNameDataLoader : BatchDataLoader<string, OpenIddictEntityFrameworkCoreScope>
    {
        private readonly IDbContextFactory<ApplicationDbContext> factory;

        public OpenIdScopeByNameDataLoader(
            IDbContextFactory<ApplicationDbContext> factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(batchScheduler, options ?? new DataLoaderOptions())
        {
            this.factory = factory;
        }

        protected override async Task<IReadOnlyDictionary<string, OpenIddictEntityFrameworkCoreScope>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // A fresh context is created for each batch and disposed when the method returns.
            await using var context = await factory.CreateDbContextAsync(cancellationToken);
            // Names that match no scope are simply missing from the dictionary; if two rows shared
            // a Name, ToDictionaryAsync would throw. AsNoTracking fits since the rows are only
            // read.
            return await context.Scopes
                .AsNoTracking()
                .Where(s => keys.Contains(s.Name))
                .ToDictionaryAsync(s => s.Name, cancellationToken);
        }
    }
}
