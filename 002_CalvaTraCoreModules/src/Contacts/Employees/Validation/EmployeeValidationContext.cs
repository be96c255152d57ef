/*
 * Employee-specific validation context type; it adds nothing to ValidationContext.
 */
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation
{
    public class EmployeeValidationContext : ValidationContext
    {

    }
}
