/*
 * Fails vendor validation when the vendor has no usable name, checked before an edit or addition.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;

[Validator("name_required", "Name field is required", Field = "Name", Entity = EntityState.BeforeEditOrAdded)]
public class VendorRequired : IValidator<VendorValidate, VendorValidationContext>
{
    public Task<IValidationResult> Validate(VendorValidate data, VendorValidationContext context, string field, object config)
    {
        IValidationResult result;

        // Blank or whitespace-only names fail, and the error text returned here is shorter than
        // the attribute's description.
        if (data.Name.IsNullOrWhitespace())
        {
            result = new ValidationError("This field is required");
        }
        else
        {
            result = new ValidationSuccess();
        }

        return Task.FromResult(result);
    }
}
