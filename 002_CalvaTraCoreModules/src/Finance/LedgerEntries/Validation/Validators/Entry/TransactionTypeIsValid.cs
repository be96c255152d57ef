/*
 * Requires TransactionType to be one of six fixed names. These include the "Check" and "Bank
 * Transfer" strings that the other validators compare against.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using ValidationError = CalvaTra.API.Validation.ValidationError;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Entry;

[Validator("transaction_type_valid", "Transaction type is valid", field: "TransactionType")]
public class TransactionTypeIsValid : IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    /// <summary>
    /// Contains uses default string equality, which is case-sensitive, so "check" or "Bank
    /// transfer" fails.
    /// </summary>
    private static readonly string[] DefaultTypes =
    {
        "Deposit", "Check", "Paycheck", "A/P Check", "Bank Transfer", "Adjustment",
    };

    public Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context,
        string field, object config = null)
    {
        // A null type gets the required-field error. An empty string falls through to the list
        // check and fails with the list message.
        if (data.TransactionType == null)
        {
            return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));
        }

        return DefaultTypes.Contains(data.TransactionType)
            ? Task.FromResult<IValidationResult>(new ValidationSuccess())
            : Task.FromResult<IValidationResult>(new ValidationError("Transaction type must be one of: " +
                                                                     string.Join(", ", DefaultTypes)));
    }
}
