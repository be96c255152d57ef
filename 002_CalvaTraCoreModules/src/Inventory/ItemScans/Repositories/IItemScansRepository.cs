using System.Linq.Expressions;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Repositories;

/// <summary>
/// Loads, searches, adds and saves item scans of the company database.
/// </summary>
public interface IItemScansRepository :
    IEntityGetRepository<ItemScan, long>,
    IEntitySaveRepository<ItemScan>,
    IEntityQueryableRepository<ItemScan>
{
    Task<List<ItemScan>> GetByPredicate(Expression<Func<ItemScan, bool>> predicate, bool untracked = false);

    /// <summary>
    /// A null or blank search gives every scan.
    /// </summary>
    IQueryable<ItemScan> SearchBy(string? searchBy, bool untracked = false);
}
