/*
 * Runs per detail and, for bank transfers, requires the detail's GL account to have Statement1Type
 * "B" or "C". The detail is matched by reference against the entry's CreditDetail and DebitDetail
 * held in the context.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.BankTransfers;

[Validator("bank_xfer_is_bank_account", "Bank Transfer: debit and credit GL accounts must be a bank account", field: "GlAccountId")]
internal class DebitAndCreditAreGlAccounts : IValidator<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    private readonly GlAccountRepository glRepo;

    public DebitAndCreditAreGlAccounts(GlAccountRepository glRepo)
    {
        this.glRepo = glRepo;
    }

    public async Task<IValidationResult> Validate(LedgerEntryDetailValidate data, LedgerEntryDetailValidationContext context,
        string field, object config = null)
    {
        if (context.Entry.TransactionType != "Bank Transfer")
        {
            return new ValidationSuccess();
        }

        // If the detail is neither the credit nor the debit detail by reference, or has no
        // GlAccountId, gl stays null and the detail ends in the error below. The same happens when
        // the repository finds no account.
        var gl = data == context.Entry.CreditDetail || data == context.Entry.DebitDetail
            ? data.GlAccountId.HasValue
                ? await glRepo.GetById(data.GlAccountId.Value, false)
                : null
            : null;

        var bankStatementType = gl?.Statement1Type;

        // Only the two codes "B" and "C" are accepted, and a null type from a missing account
        // falls through to the error.
        if (bankStatementType is "B" or "C")
        {
            return new ValidationSuccess();
        }

        return new ValidationError("GL Account must be a bank account");
    }
}
