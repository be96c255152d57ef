/*
 * Rejects a detail whose debit and credit amounts are both nonzero, treating null as zero. It
 * applies to every transaction type.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Detail;

[Validator("no_debit_and_credit", "Debit and credit cannot both have a value", field: "CreditAmount")]
public class DetailCanNotHaveBothDebitAndCredit : IValidator<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    public Task<IValidationResult> Validate(LedgerEntryDetailValidate data, LedgerEntryDetailValidationContext context,
        string field, object config = null)
    {
        // Debit 50 with credit 0 passes, and debit null with credit 10 passes. Debit 50 with
        // credit 10 fails. Negative values count as nonzero.
        if (data.DebitAmount.GetValueOrDefault() != 0 && data.CreditAmount.GetValueOrDefault() != 0)
        {
            return Task.FromResult<IValidationResult>(new ValidationError("Both debit and credit cannot have a value"));
        }

        return Task.FromResult<IValidationResult>(new ValidationSuccess());
    }
}
