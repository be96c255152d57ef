using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Validation
{
    /// <summary>
    /// Validation context for zip codes.
    /// </summary>
    public class ZipCodeValidationContext : ValidationContext
    {
    }
}
