using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.Items.Repositories;

/// <summary>
/// Reads inventory items of the company database by their id.
/// </summary>
public interface IItemsRepository : IEntityGetRepository<Item, string>, IEntityQueryableRepository<Item>
{
}
