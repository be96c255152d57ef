/*
 * Closes the generic get, validate and save result types over the ledger entry model and its
 * detail data type, so the service has concrete types to return.
 */
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;
using CalvaTra.API.Lib.ActionResults;
using DetailEntry = CalvaTra.DataModels.Ledgers.LedgerEntryDetail;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

public class LedgerEntryResult : GetResult<LedgerEntry, LedgerEntryValidationContext> { }


public class LedgerEntryValidateResult : ValidateResult<LedgerEntry, LedgerEntryResult> { }

public class LedgerEntrySaveResult : SaveResult<LedgerEntry, LedgerEntryResult> {
    /// <summary>
    /// Copies data, the wrapped get result and the validation list into a save result; Data is null
    /// when validation failed.
    /// </summary>
    public static LedgerEntrySaveResult FromValidateResult(LedgerEntryValidateResult validateResult) {
       return new LedgerEntrySaveResult() {
           Data = validateResult.Data,
           Result = validateResult.Result,
           Validation = validateResult.Validation
       };
    }
}


public class LedgerEntryDetailResult : GetResult<DetailEntry, LedgerEntryDetailValidationContext> { }

/// <summary>
/// The service uses this for the single debit or credit detail, while the multi-result type below
/// marks each line of the Details list.
/// </summary>
public class LedgerEntryDebitCreditDetailValidateResult : ValidateResult<DetailEntry, LedgerEntryDetailResult> { }

public class LedgerEntryDetailValidateResult : ValidateResult<DetailEntry, LedgerEntryDetailResult>, IValidateMultiResult { }
