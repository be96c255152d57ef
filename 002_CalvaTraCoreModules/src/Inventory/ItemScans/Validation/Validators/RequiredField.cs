/*
 * Item scan binding of the shared required-field validator, marked with the RequiredField
 * attribute.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Validators;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;

[Configuration.Validation.Validators.RequiredField]
public class RequiredField: RequiredFieldBase<API.Validation.Models.ItemScanValidate, ItemScanValidationContext>
{    
}
