/*
 * Board-specific context type that adds no members; it only gives board validators a distinct
 * type.
 */
using CalvaTra.API.Validation;
using CalvaTra.DataModels.Lumber;

namespace CalvaTra.Lumber.Validation
{
    public class BoardValidationContext : ValidationContext
    {
    }
}
