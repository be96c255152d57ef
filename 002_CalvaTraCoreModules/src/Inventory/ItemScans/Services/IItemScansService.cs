using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Services;

/// <summary>
/// Records item scans: New stages a scan, Save writes a valid one and announces it.
/// </summary>
public interface IItemScansService
{
    Task<Models.ItemScanResult> New(ItemScan itemScan);
    Task<Models.ItemScanValidateResult> Validate(Models.ItemScanResult itemScanResult);
    Task<Models.ItemScanSaveResult> ValidateAndSave(Models.ItemScanResult itemScanResult);
    Task<Models.ItemScanSaveResult> Save(Models.ItemScanValidateResult validateResult);
    Task<Models.ItemScanResult?> GetById(long id);
    IQueryable<ItemScan> GetQueryable(bool untracked = false);
}
