using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.Items.Services;

public interface IItemsService
{
    /// <summary>
    /// Returns null when no item has the id.
    /// </summary>
    Task<Item> GetById(string id, bool untracked = false);
}
