/*
 * Board-specific form of the shared required-field validator, with no added logic.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.DataModels.Lumber;

namespace CalvaTra.Lumber.Validation.Validators
{
    [RequiredField]
    public class RequiredField : RequiredFieldBase<BoardValidate, BoardValidationContext> { }
}
