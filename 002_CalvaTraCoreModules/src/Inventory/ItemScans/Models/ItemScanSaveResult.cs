/*
 * Save result for item scans, built by copying from a validate result.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Items;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Models;

public class ItemScanSaveResult : SaveResult<ItemScan, ItemScanResult>
{
    /// <summary>
    /// This copies Data, Result and Validation unchanged. When validation failed, Data is null.
    /// </summary>
    public static ItemScanSaveResult FromValidateResult(ItemScanValidateResult validateResult)
    {
        return new ItemScanSaveResult
        {
            Data = validateResult.Data,
            Result = validateResult.Result,
            Validation = validateResult.Validation
        };
    }
}
