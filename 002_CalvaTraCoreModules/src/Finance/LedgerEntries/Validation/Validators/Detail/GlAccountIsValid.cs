/*
 * Runs per detail. A GL account is required only when a positive amount is present, and a given
 * account must resolve through the repository. Otherwise the missing-account error is returned.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Detail;

[Validator("gl_account_required", "GL Account is valid", field: "GlAccountId")]
public class GlAccountIsValid : IValidator<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    private readonly GlAccountRepository glRepo;

    public GlAccountIsValid(GlAccountRepository glRepo)
    {
        this.glRepo = glRepo;
    }

    public async Task<IValidationResult> Validate(LedgerEntryDetailValidate data, LedgerEntryDetailValidationContext context,
        string field, object config = null)
    {
        // Nullable comparisons with null are false, so only positive amounts demand an account. No
        // account with debit 0 and credit null passes, and so does no account with a negative
        // amount.
        if (!data.GlAccountId.HasValue && (data.DebitAmount > 0 || data.CreditAmount > 0))
        {
            return new ValidationError("GL Account is required when an amount is given");
        }

        if (!data.GlAccountId.HasValue)
        {
            return new ValidationSuccess();
        }

        // An id that the repository cannot find yields "Invalid GL Account".
        return await glRepo.GetById(data.GlAccountId.Value, false) != null
            ? new ValidationSuccess()
            : new ValidationError("Invalid GL Account");
    }
}
