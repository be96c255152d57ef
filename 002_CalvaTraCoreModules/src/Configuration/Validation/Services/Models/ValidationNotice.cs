/*
 * A validation message for one field, with its severity, dismiss permission and suggestions.
 */
using System.Collections.Generic;
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models
{
    public record ValidationNotice(string FieldId, string Message, ErrorLevel Level, bool DismissAllowed, IEnumerable<ValidationSuggestion> Suggestions);
}
