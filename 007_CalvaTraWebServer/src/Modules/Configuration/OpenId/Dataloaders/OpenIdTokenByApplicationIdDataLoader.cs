/*
 * Groups OpenIddict tokens by the id of the application they were issued to: each batch of
 * application ids becomes one query on a new ApplicationDbContext, and the result is a lookup from
 * id to that application's tokens.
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
    /// The tokens issued to each OpenID application, by application id.
    /// </summary>
    public class OpenIdTokenByApplicationIdDataLoader : GroupedDataLoader<string, OpenIddictEntityFrameworkCoreToken>
    {
        private readonly IDbContextFactory<ApplicationDbContext> factory;

        public OpenIdTokenByApplicationIdDataLoader(
            IDbContextFactory<ApplicationDbContext> factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(batchScheduler, options ?? new DataLoaderOptions())
        {
            this.factory = factory;
        }

        protected override async Task<ILookup<string, OpenIddictEntityFrameworkCoreToken>> LoadGroupedBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // Each batch gets its own context, disposed when the method returns.
            await using var context = await factory.CreateDbContextAsync(cancellationToken);
            // Each token is projected with its application id, so the grouping below needs no
            // loaded Application navigation; tokens without an application cannot match any key.
            var tokens = await context.Tokens
                .AsNoTracking()
                .Where(t => keys.Contains(t.Application.Id))
                .Select(t => new { ApplicationId = t.Application.Id, Token = t })
                .ToListAsync(cancellationToken);

            // ILookup gives an empty sequence for a key it lacks, so an application with no tokens
            // gets an empty group rather than an error.
            return tokens.ToLookup(t => t.ApplicationId, t => t.Token);
        }
    }
}
