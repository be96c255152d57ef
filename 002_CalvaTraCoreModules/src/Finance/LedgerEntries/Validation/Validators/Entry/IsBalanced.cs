/*
 * Checks that a ledger entry balances. It compares the debits summed over its detail lines, plus
 * the optional DebitDetail, with the credits summed the same way, plus the optional CreditDetail.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Database;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Entry;

[Validator("is_balanced", "Debits and Credits are balanced", null, true, false, nameof(LedgerEntryValidate.Details), false, null,
    EntityState.Add | EntityState.Update)]
public class IsBalanced:IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    /// <summary>
    /// Example: details with debits of 100 and 50, no DebitDetail, and a CreditDetail crediting 150
    /// give totals of 150 and 150, so the check succeeds.
    /// </summary>
    public Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context,
        string? field, object? config = null)
    {
        // A null detail list fails at once instead of throwing inside Sum.
        if (data.Details == null)
        {
            return Task.FromResult((IValidationResult) new ValidationError("Transaction details are required"));
        }
        
        decimal? totalDebit = data.Details.Sum(d => d.DebitAmount);
        if (data.DebitDetail != null)
        {
            totalDebit += data.DebitDetail.DebitAmount;
        }

        // We get the decimal? value of the total credit amount
        decimal? totalCredit = data.Details.Sum(d => d.CreditAmount);

        if (data.CreditDetail != null)
        {
            totalCredit += data.CreditDetail.CreditAmount;
        }

        // This comparison is lifted on decimal?. If one total is null and the other is not, they
        // count as unequal. Two null totals count as equal.
        if (totalDebit == totalCredit)
        {
            return Task.FromResult((IValidationResult) new ValidationSuccess());
        }
        else
        {
            return Task.FromResult((IValidationResult) new ValidationError("Debits and Credits must be equal"));
        }
    }
}
