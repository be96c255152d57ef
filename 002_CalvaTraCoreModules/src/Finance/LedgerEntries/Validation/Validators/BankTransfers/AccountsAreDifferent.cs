/*
 * Rejects a bank transfer whose debit and credit details name the same GL account. Other
 * transaction types, and a null entry, pass. Failures are reported on DebitDetail.GlAccountId as
 * set in the attribute.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.BankTransfers;

[Validator("bank_xfer_accounts_different", "Bank Transfer: can't debit and credit the same bank account",
    field: "DebitDetail.GlAccountId")]
public class AccountsAreDifferent : IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    public Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context, string field,
        object config = null)
    {
        if (data?.TransactionType != "Bank Transfer")
        {
            return Task.FromResult<IValidationResult>(new ValidationSuccess());
        }

        // Requiring a non-null debit account stops two missing accounts (null == null) from
        // counting as a match. Debit 5 with credit 5 fails, and null with null passes.
        if (data.DebitDetail?.GlAccountId != null && data.DebitDetail?.GlAccountId == data.CreditDetail?.GlAccountId)
        {
            return Task.FromResult<IValidationResult>(new ValidationError("You can't do a transfer into the same account"));
        }

        return Task.FromResult<IValidationResult>(new ValidationSuccess());
    }
}
