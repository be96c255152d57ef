/*
 * The validation context for job validators; it declares no members of its own.
 */
using CalvaTra.API.Validation;

namespace CalvaTra.API.Modules.Jobs.Validation
{
    public class JobValidationContext : ValidationContext
    {
    }
}
