using System.Collections.Generic;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A fix a validator offers with its failure. The validator service turns it into the
    /// suggestion the user sees, marked allowed when the user holds the dismissal permission.
    /// </summary>
    public class ValidationSuggestion : IValidationSuggestion
    {
        public ValidationSuggestion(string message, string dismissalPermission, IList<ValidationSuggestionField> fieldValues)
        {
            Message = message;
            DismissalPermission = dismissalPermission;
            FieldValues = fieldValues;
        }

        public string Message { get; }
        public string DismissalPermission { get; }
        public IList<ValidationSuggestionField> FieldValues { get; }
    }
}
