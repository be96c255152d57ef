/*
 * Batches lookups of application users by ID for GraphQL resolvers. HotChocolate gathers the keys
 * requested together and calls LoadBatchAsync once for them. That call reads the matching users
 * without change tracking from a freshly created ApplicationDbContext and returns them keyed by
 * ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GreenDonut;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.WebServer.Modules.Configuration.Users.Dataloaders
{
    public class UserByIdDataLoader : BatchDataLoader<string, User>
    {
        private readonly IDbContextFactory<ApplicationDbContext> factory;

        public UserByIdDataLoader(
            IDbContextFactory<ApplicationDbContext> factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions? options = null)
            : base(batchScheduler, options)
        {
            this.factory = factory;
        }

        protected override async Task<IReadOnlyDictionary<string, User>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            var context = factory.CreateDbContext();
            return await context.Users
                .AsNoTracking()
                .Where(i => keys.Contains(i.Id))
                .ToDictionaryAsync(i => i.Id, cancellationToken);
        }
    }
}
