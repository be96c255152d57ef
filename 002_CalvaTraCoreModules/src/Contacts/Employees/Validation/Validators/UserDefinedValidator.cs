/*
 * Employee binding for user-defined validation rules. The base class supplies the DynamicExpresso
 * interpreter, and this override registers the variables that expressions can reference.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.DataModels.Contacts;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation.Validators
{
    [UserDefinedField]
    public class UserDefinedValidator : UserDefinedValidatorBase<EmployeeValidate, EmployeeValidationContext>
    {
        protected override void ConfigureInterpreter(Interpreter interpreter, EmployeeValidate data, EmployeeValidationContext context, string field)
        {
            interpreter.SetVariable("context", data);
            // Lets an expression read the mapped record's fields through the name employee, for
            // example employee.Name.
            interpreter.SetVariable("employee", data);
        }
    }
}
