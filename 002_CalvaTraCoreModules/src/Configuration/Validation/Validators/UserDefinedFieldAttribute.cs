/*
 * Validator attribute for key "expression", configured through UserDefinedValidatorConfig and
 * marked async and not editable. Its description asks for one C# expression that is true for valid
 * data and a second that produces the message for invalid data.
 */
using CalvaTra.API.Validation.Attributes;
using CalvaTra.Core.Modules.Configuration.Validation.Validators.Models;

namespace CalvaTra.Core.Modules.Configuration.Validation.Validators
{
    public class UserDefinedFieldAttribute : ValidatorAttribute
    {
        public UserDefinedFieldAttribute() : base(
                                                                 "expression",
                                                                 "Expression Validation Rule",
                                                                 typeof(UserDefinedValidatorConfig),
                                                                 isEditable: false,
                                                                 isAsync: true,
                                                                 description: @"Using C# syntax:
Enter a validation expression that returns true for valid data and false for invalid data.
Enter a message expression that returns a message string for invalid data.")
        {
        }
    }
}
