/*
 * Stores and queries item scans through the company database context. Add only stages a scan on
 * the context, and nothing is written until Save, which commits every change the context is
 * tracking. Queries come back tracked by default; callers pass untracked to skip change tracking
 * for reads that will not be saved. SearchBy is the base for GetQueryable and GetByIds, switching
 * between the plain table and a raw SQL search.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Repositories;

internal class ItemScansRepository : IItemScansRepository
{
    private readonly CompanyDbContext context;

    public ItemScansRepository(CompanyDbContext context)
    {
        this.context = context;
    }

    public EntityChangedFields ChangedFields(ItemScan name)
    {
        throw new NotImplementedException();
    }

    public Task BeginTransaction()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Stages the scan as added; it reaches the database only after Save.
    /// </summary>
    public void Add(ItemScan itemScan)
    {
        context.ItemScan.Add(itemScan);
    }

    /// <summary>
    /// The argument is not used: SaveChangesAsync writes all pending changes in the context. The
    /// method returns true when at least one row was affected.
    /// </summary>
    public async Task<bool> Save(ItemScan itemScan)
    {
        return await context.SaveChangesAsync() > 0;
    }

    public Task<ItemScan?> GetById(long id, bool untracked = false)
    {
        var queryable = context.ItemScan.AsQueryable();
        if (untracked)
        {
            queryable = queryable.AsNoTracking();
        }

        return queryable.FirstOrDefaultAsync(i => i.Id == id);
    }

    /// <summary>
    /// EF Core turns ids.Contains into an IN filter. An empty id list gives an empty result.
    /// </summary>
    public async Task<IEnumerable<ItemScan>> GetByIds(IEnumerable<long> ids, bool untracked = false)
    {
        return await GetQueryable(untracked).Where(p => ids.Contains(p.Id)).ToListAsync();
    }

    public Task<IEnumerable<ItemScan>> GetByIds(IEnumerable<string> ids, bool untracked = false)
    {
        throw new NotImplementedException();
    }

    public async Task<List<ItemScan>> GetByPredicate(Expression<Func<ItemScan, bool>> predicate,
        bool untracked = false)
    {
        var queryable = context.ItemScan.AsQueryable();
        if (untracked)
        {
            queryable = queryable.AsNoTracking();
        }

        return await queryable.Where(predicate)
            .ToListAsync();
    }

    public IQueryable<ItemScan> GetQueryable(bool untracked = false)
    {
        return SearchBy(null, untracked);
    }

    /// <summary>
    /// Blank search text (per IsNullOrWhitespace) queries the whole table. Otherwise the generated
    /// SQL and its parameters are run through FromSqlRaw, and the returned IQueryable can still be
    /// composed further.
    /// </summary>
    public IQueryable<ItemScan> SearchBy(string? searchBy, bool untracked = false)
    {
        IQueryable<ItemScan> query;

        if (searchBy.IsNullOrWhitespace())
        {
            query = context.ItemScan.AsQueryable();
        }
        else
        {
            var superSearch = SuperSearchHelpers.GenerateSearchSql<ItemScan>(context, searchBy);
            query = context.ItemScan.FromSqlRaw(superSearch.Sql, superSearch.Parameters);
        }

        if (untracked)
        {
            query = query.AsNoTracking();
        }

        return query;
    }
}
