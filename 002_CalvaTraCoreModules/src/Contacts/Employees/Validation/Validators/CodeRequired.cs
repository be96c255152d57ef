/*
 * Rejects an employee whose Id is null, empty or only whitespace with the error "This field is
 * required". The attribute ties the rule to the Id field and marks it as a main validator.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation.Validators
{
    [Validator("code_required", "Code field is required", mainValidator: true, field: nameof(EmployeeValidate.Id))]
    public class CodeRequired : IValidator<EmployeeValidate, EmployeeValidationContext>
    {
        public Task<IValidationResult> Validate(EmployeeValidate data, EmployeeValidationContext context, string field, object? config)
        {
            return Task.FromResult<IValidationResult>(!data.Id.IsNullOrWhitespace()
                ? new ValidationSuccess()
                : new ValidationError("This field is required"));
        }
    }
}
