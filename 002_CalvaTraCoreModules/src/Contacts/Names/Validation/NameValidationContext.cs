using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Contacts.Names.Validation
{
    /// <summary>
    /// Validation context for names.
    /// </summary>
    public class NameValidationContext : ValidationContext
    {
    }
}
