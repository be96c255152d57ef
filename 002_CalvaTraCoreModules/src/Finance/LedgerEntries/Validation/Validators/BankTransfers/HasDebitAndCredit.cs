/*
 * For bank transfers, requires both a credit detail and a debit detail to be present. Credit is
 * checked first, so when both are missing only the CreditDetail error is returned. Each error
 * names its own field instead of the one passed in.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.BankTransfers;

[Validator("bank_xfer_debit_credit_gl_accounts", "Bank Transfer: has both a debit and a credit", skipIfEmpty: true)]
internal class HasDebitAndCredit : IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    public Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context,
        string field, object config = null)
    {
        // Unlike AccountsAreDifferent, data is not null-conditioned here.
        if (data.TransactionType != "Bank Transfer")
        {
            return Task.FromResult<IValidationResult>(new ValidationSuccess());
        }

        if (data.CreditDetail == null)
        {
            return Task.FromResult<IValidationResult>(new ValidationError("This field is required", field: "CreditDetail"));
        }

        if (data.DebitDetail == null)
        {
            return Task.FromResult<IValidationResult>(new ValidationError("This field is required", field: "DebitDetail"));
        }

        return Task.FromResult<IValidationResult>(new ValidationSuccess());
    }
}
