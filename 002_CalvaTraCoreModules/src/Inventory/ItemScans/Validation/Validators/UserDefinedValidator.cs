/*
 * Lets user-defined expressions validate an item scan.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;

[UserDefinedField]
public class UserDefinedValidator : UserDefinedValidatorBase<ItemScanValidate, ItemScanValidationContext>
{
    /// <summary>
    /// Expressions refer to the scan as "itemScan" and to the validation context as "context".
    /// </summary>
    protected override void ConfigureInterpreter(Interpreter interpreter, ItemScanValidate data,
        ItemScanValidationContext context,
        string? field)
    {
        interpreter.SetVariable("context", context);
        interpreter.SetVariable("itemScan", data);
    }
}
