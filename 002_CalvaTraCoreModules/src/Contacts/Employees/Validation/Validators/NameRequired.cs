/*
 * Rejects an employee whose Name is null, empty or whitespace with "This field is required". The
 * attribute names the field through nameof(Employee.Name), which yields "Name", and marks it as a
 * main validator.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation.Validators
{
    [Validator("name_required", "Name field is required", mainValidator: true, field: nameof(CalvaTra.DataModels.Contacts.Employee.Name))]
    public class NameRequired : IValidator<EmployeeValidate, EmployeeValidationContext>
    {
        public Task<IValidationResult> Validate(EmployeeValidate data, EmployeeValidationContext context, string field, object? config)
        {
            return Task.FromResult<IValidationResult>(!data.Name.IsNullOrWhitespace()
                ? new ValidationSuccess()
                : new ValidationError("This field is required"));
        }
    }
}
