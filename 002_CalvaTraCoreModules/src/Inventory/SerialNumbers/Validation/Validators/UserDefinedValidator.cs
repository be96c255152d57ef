/*
 * Runs user-defined DynamicExpresso expressions against serial numbers by exposing the context and
 * the validate model to the interpreter. Evaluating the expression is left to
 * UserDefinedValidatorBase.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Validators;

[UserDefinedField]
public class UserDefinedValidator: UserDefinedValidatorBase<SerialNumberValidate, SerialNumberValidationContext>
{
    protected override void ConfigureInterpreter(Interpreter interpreter, SerialNumberValidate data, SerialNumberValidationContext context, string field)
    {
        // Any expression that refers to "context" or "serialNumber" depends on these exact
        // variable names.
        interpreter.SetVariable("context", context);
        interpreter.SetVariable("serialNumber", data);
    }
}
