/*
 * A suggestion with its message, whether it is allowed, and the field values it carries.
 */
using System.Collections.Generic;
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models
{
    public record ValidationSuggestion(string Message, bool Allowed, IList<ValidationSuggestionField> FieldValues);
}
