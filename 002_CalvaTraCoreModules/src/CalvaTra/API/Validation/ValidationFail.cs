using System.Collections.Generic;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// A failed check: its message, level and any suggested fixes. A DismissalPermission names the
    /// policy a user needs to dismiss the notice.
    /// </summary>
    public abstract class ValidationFail : IValidationResult
    {
        protected ValidationFail(string message, ErrorLevel level, string field = null,
            IEnumerable<IValidationSuggestion> suggestions = null, string dismissalPermission = null)
        {
            Message = message;
            Level = level;
            Field = field;
            Suggestions = suggestions;
            DismissalPermission = dismissalPermission;
        }

        public string Message { get; }
        public ErrorLevel Level { get; }

        /// <summary>
        /// The field the failure is about, when it differs from the validator's field.
        /// </summary>
        public string Field { get; }

        public IEnumerable<IValidationSuggestion> Suggestions { get; }
        public string DismissalPermission { get; }

        public bool IsValid => Level < ErrorLevel.Error;
    }

    public class ValidationError : ValidationFail
    {
        public ValidationError(string message, string field = null,
            IEnumerable<IValidationSuggestion> suggestions = null, string dismissalPermission = null)
            : base(message, ErrorLevel.Error, field, suggestions, dismissalPermission)
        {
        }
    }

    /// <summary>
    /// A warning leaves the result valid, so the data can still be saved.
    /// </summary>
    public class ValidationWarning : ValidationFail
    {
        public ValidationWarning(string message, string field = null,
            IEnumerable<IValidationSuggestion> suggestions = null, string dismissalPermission = null)
            : base(message, ErrorLevel.Warning, field, suggestions, dismissalPermission)
        {
        }
    }
}
