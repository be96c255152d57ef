/*
 * Holds a user-defined rule's boolean validation expression and its message expression.
 */
namespace CalvaTra.Core.Modules.Configuration.Validation.Validators.Models
{
    public class UserDefinedValidatorConfig
    {
        public string ValidationExpression { get; set; }
        public string MessageExpression { get; set; }
    }
}
