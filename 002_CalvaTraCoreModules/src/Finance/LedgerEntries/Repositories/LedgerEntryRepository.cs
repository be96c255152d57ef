/*
 * Reads and writes ledger entries through the company database context. GetById loads one entry
 * with its details ordered by line number and each detail's GL account, while GetByIds and
 * GetQueryable return entries without details. Add only stages an entity; Save and Delete commit
 * every pending change in the shared context, not just the given entry.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Ledgers;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;

public class LedgerEntryRepository : ILedgerEntryRepository {
    private readonly CompanyDbContext context;

    public LedgerEntryRepository(CompanyDbContext context) {
        this.context = context;
    }

    #region Interface Implementation

    public Task<LedgerEntry?> GetById(long id, bool untracked = false) {
        return GetQueryable(untracked)
            .Include(e => e.Details.OrderBy(d => d.LineNum))
            .ThenInclude(d => d.GlAccount)
            .FirstOrDefaultAsync(e => e.Id == id);
    }

    /// <summary>
    /// Ids with no matching row are skipped, so the result may hold fewer entries than ids, ordered
    /// by Id.
    /// </summary>
    public async Task<IEnumerable<LedgerEntry>> GetByIds(IEnumerable<long> ids, bool untracked = false) {
        return await GetQueryable(untracked)
            .OrderBy(e => e.Id)
            .Where(e => ids.Contains(e.Id))
            .ToListAsync();

    }

    public void Add(LedgerEntry entity) {
        context.Add(entity);
    }

    /// <summary>
    /// The entity argument is not used; returns true when the context wrote at least one row.
    /// </summary>
    public async Task<bool> Save(LedgerEntry entity) {
        return await context.SaveChangesAsync() > 0;
    }

    public IQueryable<LedgerEntry> GetQueryable(bool untracked = false) {
        IQueryable<LedgerEntry> query = context.LedgerEntries.AsQueryable();

        if (untracked) {
            query = query.AsNoTracking();
        }

        return query;
    }

    public async Task<bool> Delete(LedgerEntry ledgerEntry) {
          // Local holds only entities this context is tracking, so an entry loaded untracked or
          // from another context returns false without touching the database.
          if (!context.LedgerEntries.Local.Contains(ledgerEntry)) {
            return false;
          }
          
          context.LedgerEntries.Remove(ledgerEntry);
          return (await context.SaveChangesAsync()) > 0;
    }
    #endregion
}
