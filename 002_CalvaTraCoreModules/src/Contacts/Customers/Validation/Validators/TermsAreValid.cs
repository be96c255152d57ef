/*
 * Customer validator for Terms that checks a trailing 'R' against RecurringCharges2. The two
 * conditions cannot both hold, so at most one result replaces the default success.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation.Validators
{
    [API.Validation.Attributes.Validator("terms_are_valid", "Validate Terms", null, true, false, "Terms", false, "Verifies that there is a credit card on record if terms end with 'R'.")]
    public class TermsAreValid : API.Validation.IValidator<CustomerValidate, CustomerValidationContext>
    {
        #nullable enable
        public Task<IValidationResult> Validate(CustomerValidate data, CustomerValidationContext context, string field, object? config = null)
        {
            IValidationResult result = new ValidationSuccess();
            // For example, "NET30R" with 0 gives the error, "NET30" with 2 gives the warning, and
            // "NET30R" with 1 succeeds; the match is case sensitive, so a lowercase 'r' does not
            // count.
            if (data.Terms.EndsWith('R') && data.RecurringCharges2 < 1)
            {
                result = new ValidationError("You need to process and save a credit card transaction to set the terms to Recurring");
            }
            if (!data.Terms.EndsWith('R') && data.RecurringCharges2 > 0)
            {
                result = new ValidationWarning("This customer has saved credit card information which will be removed on save");
            }

            return Task.FromResult(result);
        }
    }
}
