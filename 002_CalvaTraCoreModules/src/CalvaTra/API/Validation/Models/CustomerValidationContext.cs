/*
 * A context type that adds no members to ValidationContext.
 */
namespace CalvaTra.API.Validation.Models
{
    public class CustomerValidationContext : ValidationContext
    {
    }
}
