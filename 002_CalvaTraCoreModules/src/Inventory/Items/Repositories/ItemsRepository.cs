/*
 * Reads inventory items through the company database context. Every lookup is built on one
 * queryable, so tracking is chosen in a single place.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Inventory.Items.Repositories;

/// <summary>
/// Reads inventory items from the company database; untracked reads are not tracked by the
/// context.
/// </summary>
public class ItemsRepository : IItemsRepository
{
    private readonly CompanyDbContext context;

    public ItemsRepository(CompanyDbContext context)
    {
        this.context = context;
    }

    public Task<Item> GetById(string id, bool untracked = false)
    {
        // FirstOrDefaultAsync returns null when no item has the id.
        return GetQueryable(untracked).FirstOrDefaultAsync(i => i.Id == id);
    }

    public async Task<IEnumerable<Item>> GetByIds(IEnumerable<string> ids, bool untracked = false)
    {
        return await GetQueryable(untracked).Where(i => ids.Contains(i.Id)).ToListAsync();
    }

    public IQueryable<Item> GetQueryable(bool untracked = false)
    {
        // With AsNoTracking, the context does not watch the returned items, so edits to them are
        // not saved.
        return untracked ? context.Item.AsNoTracking() : context.Item.AsQueryable();
    }
}
