/*
 * Wraps an item scan with its entity state, and it is the result type the item scan service
 * returns from New and GetById.
 */
using CalvaTra.API.Validation.Attributes;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;
using CalvaTra.API.Validation;
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Models;

public class ItemScanResult : GetResult<ItemScan, ItemScanValidationContext>
{
}
