using CalvaTra.API.Validation;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation;

/// <summary>
/// Memberless ValidationContext subclass that serves as the context type for vendor validators.
/// </summary>
public class VendorValidationContext : ValidationContext
{
}
