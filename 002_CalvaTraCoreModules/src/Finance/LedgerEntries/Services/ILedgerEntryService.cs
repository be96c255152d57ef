using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Services;

/// <summary>
/// Loads, creates, validates, saves and deletes ledger entries. New only stages an entry; it is
/// written by Save once it is valid.
/// </summary>
public interface ILedgerEntryService {
    Task<LedgerEntryResult?> GetById(long id, bool untracked = false);
    Task<LedgerEntryResult> New(LedgerEntry ledgerEntry);
    Task<LedgerEntryValidateResult> Validate(LedgerEntryResult ledgerEntryResult);
    Task<ValidateResult> Validate(LedgerEntry ledgerEntry, bool isNew = false);
    Task<LedgerEntrySaveResult> ValidateAndSave(LedgerEntryResult ledgerEntryResult);
    Task<LedgerEntrySaveResult> Save(LedgerEntryValidateResult ledgerEntryResult);
    Task<DeleteResult> Delete(LedgerEntryResult ledgerEntryResult);
    IQueryable<LedgerEntrySummary> GetQueryable();
}
