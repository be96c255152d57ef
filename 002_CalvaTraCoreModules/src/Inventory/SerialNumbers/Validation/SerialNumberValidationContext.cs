/*
 * Serial-number validation context that adds nothing to the base ValidationContext.
 */
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation;

public class SerialNumberValidationContext : ValidationContext
{
}
