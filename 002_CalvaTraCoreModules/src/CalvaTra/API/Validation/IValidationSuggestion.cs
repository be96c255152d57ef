using System.Collections.Generic;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// A fix a validator offers: the field values it would set. A DismissalPermission names the
    /// policy a user needs to apply it.
    /// </summary>
    public interface IValidationSuggestion
    {
        string Message { get; }
        string DismissalPermission { get; }
        IList<ValidationSuggestionField> FieldValues { get; }
    }
}
