/*
 * Checks a required field by reading the named property from the model through reflection. The
 * check fails when the value is null, an empty string or false. A missing field name or an unknown
 * property passes.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Validators
{
    public abstract class RequiredFieldBase<TModel, TContext> : IValidator<TModel, TContext>
        where TContext : IValidationContext
        where TModel : IValidatableModel
    {
        protected static IValidatorDescriptor Descriptor => new ValidatorDescriptor("required_field", "Required Field", null, isList: false, isAllowingMultipleValidators: true);

        public Task<IValidationResult> Validate(TModel data, TContext context, string field = null, object config = null)
        {
            if (field == null)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());

            // The lookup uses the runtime type of data, so properties of derived models are found.
            var prop = data.GetType().GetProperty(field);

            if (prop == null)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());

            var value = prop.GetValue(data);

            if (value == null)
                return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));

            // Only an exact empty string fails; a value such as " " passes.
            if (value as string == "")
                return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));

            // The nullable cast turns a boolean false into false and any non-boolean into null, so
            // only a bool false fails here.
            if (value as bool? == false)
                return Task.FromResult<IValidationResult>(new ValidationError("This field is required"));

            return Task.FromResult<IValidationResult>(new ValidationSuccess());
        }
    }
}
