using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Checks;

/**
 *  Validator that checks that the GL account selected for a check transaction is a bank account.
 *
 *  Checks can only be issued using bank accounts.
 */
[Validator("check_gl_account_bank", "Check: GL Account of check must be a bank account", field: "GlAccountId")]
public class GlAccountMustBeBankAccount : IValidator<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    private readonly GlAccountRepository glRepo;

    public GlAccountMustBeBankAccount(GlAccountRepository glRepo)
    {
        this.glRepo = glRepo;
    }

    public async Task<IValidationResult> Validate(LedgerEntryDetailValidate data, LedgerEntryDetailValidationContext context,
        string field,
        object config = null)
    {
        // This validator is concerned with the GL account selected in the detail with the credit amount.
        if (data != context.Entry.CreditDetail || context.Entry.TransactionType != "Check")
        {
            // Not concerned.
            return new ValidationSuccess();
        }

        // A check with no account on its credit line fails rather than being skipped.
        if (!data.GlAccountId.HasValue)
        {
            return new ValidationError("GL Account must be a bank account");
        }

        var gl = await glRepo.GetById(data.GlAccountId.Value, false);
        // A missing account yields null here and fails the same way as a non-bank account; only
        // Statement1Type "B" passes.
        return gl?.Statement1Type == "B" ? new ValidationSuccess() : new ValidationError("GL Account must be a bank account");
    }
}
