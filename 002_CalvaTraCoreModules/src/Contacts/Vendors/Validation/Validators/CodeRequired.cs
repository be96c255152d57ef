/*
 * Rejects a vendor whose Id is null, empty or whitespace. The attribute limits the rule to the Id
 * field on added entities, and any Id with a visible character passes.
 */
namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;

using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;

using System.Threading.Tasks;

[Validator("code_required", "Code field is required", entityState: EntityState.Added, field: "Id")]
public class CodeRequired : IValidator<VendorValidate, VendorValidationContext>
{
    public Task<IValidationResult> Validate(VendorValidate data, VendorValidationContext context, string field,
        object config)
    {
        // The cast gives both branches the common type IValidationResult.
        return Task.FromResult(data.Id.IsNullOrWhitespace()
            ? new ValidationError("This field is required") as IValidationResult
            : new ValidationSuccess());
    }
}
