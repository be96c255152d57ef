/*
 * Loads, searches, adds and deletes salespeople through a shared database context. Every query is
 * built by SearchBy, which is plain or search-filtered and optionally untracked, and other reads
 * add filters or includes on top of it. Add only stages an entity, so a later Save is needed to
 * write it.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.Models;
using CalvaTra.Core.Lib.Database;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Salespeople;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Repositories
{
  public class SalespersonRepository : ISalespersonRepository, IEntityGetRepository<Salesperson, string>, IEntityQueryableRepository<Salesperson>
  {
    private readonly CompanyDbContext context;

    public SalespersonRepository(CompanyDbContext context)
    {
      this.context = context;
    }

    public async Task<Salesperson?> GetById(string id, bool untracked = false)
    {
      var salesperson = await GetQueryable(untracked)
        .Include(s => s.Commissions)
        .FirstOrDefaultAsync(s => s.Id == id);

      if (salesperson == null)
      {
        return null;
      }

      // The Include loads commissions in no set order, so they are sorted by category in memory
      // before returning.
      if (salesperson.Commissions != null)
      {
        salesperson.Commissions = salesperson.Commissions.OrderBy(c => c.Category).ToList();
      }

      return salesperson;
    }

    /// <summary>
    /// The id list becomes an SQL IN filter, so an empty list yields an empty result.
    /// </summary>
    public async Task<IEnumerable<Salesperson>> GetByIds(IEnumerable<string> ids, bool untracked = false)
    {
      return await GetQueryable(untracked)
        .Where(p => ids.Contains(p.Id))
        .ToListAsync();
    }

    public async Task Add(Salesperson entity)
    {
      await context.Salesperson.AddAsync(entity);
    }

    /// <summary>
    /// The entity argument is not used here; it commits every pending change in the context and
    /// returns true if at least one row was written.
    /// </summary>
    public async Task<bool> Save(Salesperson entity)
    {
      return await context.SaveChangesAsync() > 0;
    }

    public async Task<bool> Delete(Salesperson salesperson)
    {
      // Returns false without touching the database unless this context already tracks the
      // instance.
      if (!context.Salesperson.Local.Contains(salesperson)) return false;

      context.Salesperson.Remove(salesperson);
      return await context.SaveChangesAsync() > 0;
    }

    public IQueryable<Salesperson> GetQueryable(bool untracked = false)
    {
      return SearchBy(null, untracked);
    }

    /// <summary>
    /// GetQueryable passes null here, so the plain and search paths share the same tracking
    /// handling.
    /// </summary>
    public IQueryable<Salesperson> SearchBy(string searchBy, bool untracked = false)
    {
      IQueryable<Salesperson> salesperson;

      if (searchBy.IsNullOrWhitespace())
      {
        salesperson = context.Salesperson.AsQueryable();
      }
      else
      {
        // The search text becomes parameterised raw SQL, and LINQ operators can still be composed
        // onto the result.
        var searchHelper = SuperSearchHelpers.GenerateSearchSql<Salesperson>(context, searchBy);
        salesperson = context.Salesperson.FromSqlRaw(searchHelper.Sql, searchHelper.Parameters);
      }

      if (untracked)
      {
        salesperson = salesperson.AsNoTracking();
      }

      return salesperson;
    }
  }
}
