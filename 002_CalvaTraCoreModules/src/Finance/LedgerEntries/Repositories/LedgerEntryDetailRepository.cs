/*
 * Gives access to ledger entry detail rows through the company database context: Add only stages a
 * detail for the context's next save, and GetQueryable returns the detail set, optionally
 * untracked.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Ledgers;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;

public class LedgerEntryDetailRepository : ILedgerEntryDetailRepository {
    private readonly CompanyDbContext context;

    public LedgerEntryDetailRepository(CompanyDbContext context) {
        this.context = context;
    }

    #region Interface Implementation

    public void Add(LedgerEntryDetail entity) {
        context.LedgerEntryDetails.Add(entity);
    }

    public IQueryable<LedgerEntryDetail> GetQueryable(bool untracked = false) {
        IQueryable<LedgerEntryDetail> query = context.LedgerEntryDetails.AsQueryable();

        // Untracked details are not watched by the context, so changes made to them are not
        // written by a later save.
        if (untracked) {
            query = query.AsNoTracking();
        }

        return query;
    }

    #endregion
}
