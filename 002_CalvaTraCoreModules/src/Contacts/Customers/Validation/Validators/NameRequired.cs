/*
 * Customer validator bound to the Name field under key "name_required". A null, empty or
 * whitespace-only Name gives a ValidationError, and anything else succeeds. The check is
 * synchronous, so both results are returned as completed tasks, and field and config are not read.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.Core.Lib.Extensions;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation.Validators
{
    [Validator("name_required", "Name field is required", null, true, false, "Name")]
    public class NameRequired : IValidator<CustomerValidate, CustomerValidationContext>
    {
        #nullable enable
        public Task<IValidationResult> Validate(CustomerValidate data, CustomerValidationContext context, string field, object? config)
        {
            if (data.Name.IsNullOrWhitespace())
            {
                return Task.FromResult(
                    (IValidationResult)new ValidationError("This field is required")
                    );
            }

            return Task.FromResult<IValidationResult>(new ValidationSuccess());
        }
    }
}
