/*
 * Binds the shared required-field validator to serial numbers. All checking logic is inherited
 * from RequiredFieldBase.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Validators;

[RequiredFieldAttribute]
public class RequiredField : RequiredFieldBase<SerialNumberValidate, SerialNumberValidationContext>
{
    
}
