/*
 * Resolves item ids to items for the GraphQL data loader, fetching each batch of requested ids
 * with a single untracked query.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Inventory.Items.Dataloaders
{
    /// <summary>
    /// Loads items by id in one query per batch.
    /// </summary>
    public class ItemByIdDataLoader : BatchDataLoaderBase<string, Item>
    {
        public ItemByIdDataLoader(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions? options = null) : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Item>> LoadBatchAsync(IReadOnlyList<string> keys, CancellationToken cancellationToken)
        {
            // keys.Contains becomes an IN filter over the batch. With AsNoTracking, the context
            // doesn't track the returned items, so edits to them are not saved through it.
            List<Item> items = await factory.CreateDbContext().Item.AsNoTracking().Where(i => keys.Contains(i.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
            // Requested ids with no matching item get no entry. ToDictionary throws if two rows
            // share an id.
            return items.ToDictionary(i => i.Id);
        }
    }
}
