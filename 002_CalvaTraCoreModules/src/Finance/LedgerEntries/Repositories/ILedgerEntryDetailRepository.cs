using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;

/// <summary>
/// Adds and reads the detail lines of ledger entries; they are written when the entry is saved.
/// </summary>
public interface ILedgerEntryDetailRepository : IEntityQueryableRepository<LedgerEntryDetail> {
    void Add(LedgerEntryDetail entity);
}
