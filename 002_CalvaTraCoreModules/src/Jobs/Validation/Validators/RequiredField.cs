/*
 * Binds the shared required-field check to jobs by closing the generic base over JobValidate and
 * JobValidationContext; all of its behaviour comes from that base.
 */
using CalvaTra.API.Modules.Jobs.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;

namespace CalvaTra.Core.Modules.Jobs.Validation.Validators;

[CalvaTra.Core.Modules.Configuration.Validation.Validators.RequiredField]
public class RequiredField : RequiredFieldBase<JobValidate, JobValidationContext>
{
}
