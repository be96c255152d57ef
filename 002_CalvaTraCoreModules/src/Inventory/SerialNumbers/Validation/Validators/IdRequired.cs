/*
 * Checks that a serial number's Id is not null, empty or whitespace and returns the result as an
 * already completed task. Its attribute ties it to the Id field and to the Create and Update
 * states.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Validators;

[Validator("id_required", "ID field is required", null!, true,false , "Id",false, null!,EntityState.Create | EntityState.Update)]
public class IdRequired : IValidator<SerialNumberValidate, SerialNumberValidationContext>
{
    public Task<IValidationResult> Validate(SerialNumberValidate data, SerialNumberValidationContext context, string field, object config = null)
    {
        IValidationResult result;

        // The field and config arguments are ignored. For example "SOLMEREN/123" passes and "   "
        // fails. Because New builds the Id by interpolation, even null item and serial values give
        // "/", which passes.
        if (!data.Id.IsNullOrWhitespace())
        {
            result = new ValidationSuccess();
        }
        else
        {
            result = new ValidationError("This field is required");
        }

        return Task.FromResult(result);
    }
}
