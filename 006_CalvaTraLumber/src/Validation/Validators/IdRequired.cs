/*
 * Built-in validator that fails a board without a BoardId. Its attribute registers it as
 * id_required on the BoardId field for both New and Update states.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;

namespace CalvaTra.Lumber.Validation.Validators
{
    [ValidatorAttribute("id_required", "The BoardId field is required", field: "BoardId", states:EntityState.New| EntityState.Update, users:false)]
    public class IdRequired : IValidator<BoardValidate,BoardValidationContext>
    {
        public Task<IValidationResult> Validate(BoardValidate data, BoardValidationContext context, string field, object config)
        {
            if (data.BoardId.HasValue)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());
            else
                return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));
        }
    }
}
