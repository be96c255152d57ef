using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;

/// <summary>
/// Loads, adds, saves and deletes ledger entries of the company database.
/// </summary>
public interface ILedgerEntryRepository :
    IEntityGetRepository<LedgerEntry, long>,
    IEntityQueryableRepository<LedgerEntry>,
    IEntityDeleteRepository<LedgerEntry> {
    void Add(LedgerEntry entity);
    Task<bool> Save(LedgerEntry entity);
}
