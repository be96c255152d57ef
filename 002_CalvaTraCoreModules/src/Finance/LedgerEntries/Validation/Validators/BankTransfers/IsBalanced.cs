/*
 * For bank transfers, requires the credit detail's CreditAmount to equal the debit detail's
 * DebitAmount.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.BankTransfers;

[Validator("bank_xfer_is_balanced", "Bank Transfer: debits and credits are balanced", field: "DebitDetail")]
internal class IsBalanced : IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    public Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context,
        string field, object config = null)
    {
        if (data.TransactionType != "Bank Transfer")
        {
            return Task.FromResult<IValidationResult>(new ValidationSuccess());
        }

        // This is a lifted nullable comparison. Both sides null, for example both details missing,
        // counts as equal and passes. 100 against 100 passes, and 100 against null fails.
        return Task.FromResult<IValidationResult>(data.CreditDetail?.CreditAmount == data.DebitDetail?.DebitAmount ?
            new ValidationSuccess() :
            new ValidationError("Debits and Credits must be equal"));
    }
}
