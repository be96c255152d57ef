/*
 * Built-in validator that fails a board whose LoadNumber is null. It is registered as
 * load_number_required on the LoadNumber field, and unlike IdRequired its attribute names no
 * states.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;

namespace CalvaTra.Lumber.Validation.Validators
{
    [ValidatorAttribute("load_number_required", "The LoadNumber field is required", field: "LoadNumber")]
    public class LoadNumberRequired : IValidator<BoardValidate, BoardValidationContext>
    {
        public Task<IValidationResult> Validate(BoardValidate data, BoardValidationContext context, string field, object config)
        {
            if(data.LoadNumber.HasValue)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());
            else
                return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));
        }
    }
}
