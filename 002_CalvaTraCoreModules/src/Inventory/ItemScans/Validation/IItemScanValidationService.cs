using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation;

/// <summary>
/// Validates item scans with the validators configured for them.
/// </summary>
public interface IItemScanValidationService : IValidatorService<ItemScan, ItemScanValidationContext>
{
}
