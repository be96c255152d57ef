/*
 * Validate result for item scans. It pairs validation output with the original ItemScanResult.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Models;

public class ItemScanValidateResult : ValidateResult<ItemScan, ItemScanResult>
{
}
