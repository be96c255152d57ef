/*
 * Employee binding of the generic required-field check; all of its behavior comes from
 * RequiredFieldBase, closed over EmployeeValidate and EmployeeValidationContext.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation.Validators
{
    [RequiredField]
    public class RequiredField : RequiredFieldBase<EmployeeValidate, EmployeeValidationContext>
    {
    }
}
