/*
 * Runs user-written expressions against a job through the shared user-defined validator base.
 */
using CalvaTra.API.Modules.Jobs.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Jobs.Validation.Validators;

[UserDefinedField]
public class UserDefinedValidator : UserDefinedValidatorBase<JobValidate, JobValidationContext>
{
    protected override void ConfigureInterpreter(Interpreter interpreter, JobValidate data, JobValidationContext context, string field)
    {
        // Expressions can refer to the job as either "context" or "name"; each is bound to the
        // JobValidate data.
        interpreter.SetVariable("context", data);
        interpreter.SetVariable("name", data);
    }
}
