using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Validation
{
    /// <summary>
    /// Validation context for salespeople.
    /// </summary>
    public class SalespersonValidationContext : ValidationContext
    {
    }
}
