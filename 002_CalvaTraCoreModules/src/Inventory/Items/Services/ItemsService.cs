/*
 * Passes item lookups straight to the items repository without adding logic, so a missing id comes
 * back as null.
 */
using CalvaTra.Core.Modules.Inventory.Items.Repositories;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.Items.Services;

public class ItemsService : IItemsService
{
    private readonly IItemsRepository repo;

    public ItemsService(IItemsRepository repo)
    {
        this.repo = repo;
    }

    public Task<Item> GetById(string id, bool untracked = false)
    {
        return repo.GetById(id, untracked);
    }
}
