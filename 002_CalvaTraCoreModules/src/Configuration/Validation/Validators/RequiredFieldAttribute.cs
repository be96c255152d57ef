/*
 * Validator attribute for key "required_field", shown as "Required Field".
 */
using CalvaTra.API.Validation.Attributes;

namespace CalvaTra.Core.Modules.Configuration.Validation.Validators
{
    public class RequiredFieldAttribute : ValidatorAttribute
    {
        public RequiredFieldAttribute() : base("required_field", "Required Field", null, false, true)
        {
        }
    }
}
